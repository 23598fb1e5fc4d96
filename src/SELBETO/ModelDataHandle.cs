/*
 * Holds model data in memory: ModelData entries registered under an ID and, when they carry one,
 * an Index, plus one ModelInfoData file whose entries are indexed by ID. GetData loads a JSON file
 * through the IFileOperation from SimpleContext and parses it with JsonUtility. ReadModelData and
 * ReadModelDetailData use GetData to fill the current model and the detail data. RegistModelData
 * and RemoveModelData keep the ID and Index maps in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class ModelDataHandle : IDisposable
    {
        /// <summary>
        /// ModelData keyed by registration ID; dicModelDataByIndex holds the entries that have a
        /// non-empty Index, keyed by that Index.
        /// </summary>
        private Dictionary<string, ModelData> dicModelData;
        private Dictionary<string, ModelData> dicModelDataByIndex;
        private ModelData mModelData;

        /// <summary>
        /// Built only by ReadModelDetailData, so the name and info lookups that use it need a
        /// successful read first.
        /// </summary>
        private Dictionary<string, ModelInfo> dicModelInfoData;
        private ModelInfoData mModelDetailData;

        public ModelDataHandle()
        {
            dicModelDataByIndex = new Dictionary<string, ModelData>();
            dicModelData = new Dictionary<string, ModelData>();
        }

        /// <summary>
        /// After Dispose, dicModelData is null, so registering or looking up model data throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            mModelData = null;
            dicModelDataByIndex.Clear();
            dicModelData.Clear();

            dicModelData = null;
            mModelDetailData = null;
        }
        /// <summary>
        /// Unlike Dispose, keeps both maps usable and leaves the detail data in place.
        /// </summary>
        public void Clear()
        {
            dicModelDataByIndex.Clear();
            dicModelData.Clear();
            mModelData = null;
        }
        /// <summary>
        /// Returns null for an empty path or an empty file; otherwise the trimmed text is parsed as
        /// T.
        /// </summary>
        public T GetData<T>(string _path) where T : class
        {
            if (_path.Length == 0)
                return null;

            string json = SimpleContext.Get<IFileOperation>().ReadFile(_path);
            if (json == null || string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonUtility.FromJson<T>(json.Trim());
        }
        public ModelData ModelData
        {
            get { return mModelData; }
            set { mModelData = value; }
        }

        public ModelData ReadModelData(string _path)
        {
            mModelData = GetData<ModelData>(_path);
            return mModelData;
        }
        #region data
        public void RegistModelData(string _id, ModelData _data)
        {
            // A repeated ID is logged and ignored before the Index map is touched, so the two maps
            // stay consistent.
            if (dicModelData.ContainsKey(_id))
            {
                Debug.LogError("模型数据ID重复" + _id);
                return;
            }
            if (!string.IsNullOrEmpty(_data.Index))
            {
                // Dictionary.Add throws ArgumentException when another entry already uses this
                // Index, and the ID is then not added either.
                dicModelDataByIndex.Add(_data.Index, _data);
            }

            dicModelData.Add(_id, _data);
        }
        /// <summary>
        /// Removes the entry from the ID map and, when it has a non-empty Index, from the Index map.
        /// </summary>
        public void RemoveModelData(string _id)
        {
            if (dicModelData.ContainsKey(_id))
            {
                ModelData data = dicModelData[_id];
                if (!string.IsNullOrEmpty(data.Index))
                {
                    dicModelDataByIndex.Remove(data.Index);
                }
                dicModelData.Remove(_id);
            }
            else
            {
                Debug.LogError("模型数据ID不存在" + _id);
            }
        }
        public ModelData GetModelData(string _id)
        {
            ModelData data = null;
            if (dicModelData.ContainsKey(_id))
            {
                data = dicModelData[_id];
            }
            return data;
        }
        //根据模型段号取ModelData数据
        public ModelData GetModelDataByIndex(string _index)
        {
            ModelData data = null;
            if (dicModelDataByIndex.ContainsKey(_index))
            {
                data = dicModelDataByIndex[_index];
            }
            return data;
        }
        /// <summary>
        /// Unlike GetModelDataByIndex, reads the dictionary directly, so an unknown index throws
        /// KeyNotFoundException instead of returning null.
        /// </summary>
        public string GetIDByIndex(string _index)
        {
            return dicModelDataByIndex[_index].ID;
        }
        #endregion

        #region ModelDetailInfo Data
        public ModelInfoData ModelDetailData
        {
            get { return mModelDetailData; }
        }
        public ModelInfoData ReadModelDetailData(string _path)
        {
            mModelDetailData = GetData<ModelInfoData>(_path);
            // Each successful read rebuilds the ID map from scratch; on a null result the previous
            // map is kept.
            if (mModelDetailData != null)
            {
                dicModelInfoData = new Dictionary<string, ModelInfo>();
                for (int i = 0; i < mModelDetailData.ModelInfoList.Count; i++)
                {
                    ModelInfo info = mModelDetailData.ModelInfoList[i];
                    // The first entry with a given ID wins; later duplicates are logged and
                    // skipped.
                    if (dicModelInfoData.ContainsKey(info.ID))
                    {
                        Debug.LogError("模型详细中包含同样的ID：" + info.ID);
                        continue;
                    }
                    dicModelInfoData.Add(info.ID, info);
                }
            }

            return mModelDetailData;
        }

        /// <summary>
        /// Returns an empty string and logs a warning when the ID is unknown; GetModelDetailInfo
        /// below behaves the same way.
        /// </summary>
        public string GetModelDetailInfoName(string _id)
        {
            string name = "";
            if (dicModelInfoData.ContainsKey(_id))
            {
                name = dicModelInfoData[_id].Name;
            }
            else
            {
                Debug.LogWarning("查找详细信息不存在该ID：" + _id);
            }
            return name;
        }
        public string GetModelDetailInfo(string _id)
        {
            string info = "";
            if (dicModelInfoData.ContainsKey(_id))
            {
                info = dicModelInfoData[_id].Info;
            }
            else
            {
                Debug.LogWarning("查找详细信息不存在该ID：" + _id);
            }
            return info;
        }

        /// <summary>
        /// Scans ModelInfoList instead of the dictionary and returns the first entry with a
        /// matching ID. modelInfo is reset to null after each miss, so with IDs a and b a search
        /// for c ends with null.
        /// </summary>
        public ModelInfo GetModelDetailInfoData(string _id)
        {
            ModelInfo modelInfo = null;
            if (mModelDetailData == null)
                return null;

            for (int i = 0; i < mModelDetailData.ModelInfoList.Count; i++)
            {
                modelInfo = mModelDetailData.ModelInfoList[i];
                if (modelInfo.ID == _id)
                    break;

                modelInfo = null;
            }

            return modelInfo;
        }

        #endregion
    }
}
