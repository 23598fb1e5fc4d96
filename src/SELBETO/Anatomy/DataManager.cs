/*
 * Singleton store of parsed data tables, keyed by table name. LoadAsynData reads <path><table>.dat
 * through the file service and parses it with JsonUtility as T. It keeps the result when that is
 * an IDataInfo, calling Init first. GetTable and Get read from the store. fileOperation is set in
 * OnCreate, which must have run before any load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace SELBETO.Anatomy
{
	/// <summary>
	/// 数据管理器
	/// 新版
	/// </summary>
	public class DataManager:MonoSingleton<DataManager>
	{
		private IFileOperation fileOperation;
		/// <summary>
		/// One entry per table name. A later load of the same name replaces or removes the entry.
		/// </summary>
		private Dictionary<string,IDataInfo> dicTable = new Dictionary<string,IDataInfo>();

		public override void OnCreate()
		{
			fileOperation = SimpleContext.Get<IFileOperation>();
		}
		/// <summary>
		/// 加载同步数据
		/// </summary>
		/// <param name="_path">Path.</param>
		/// <param name="_tableName">Table name.</param>
		public void LoadData<T> (string _path, string _tableName)where T:class{
			// Starts the coroutine and returns at once, so the table is stored later.
			StartCoroutine (LoadAsynData<T> (_path, _tableName));
		}

		/// <summary>
		/// 加载异步数据
		/// </summary>
		/// <returns>The asyn data.</returns>
		/// <param name="_path">Path.</param>
		/// <param name="_tableName">Table name.</param>
		public IEnumerator LoadAsynData<T>(string _path,string _tableName)where T:class{	
			// _path must end with a separator. For example, C:/m/heart/ and table_HotPointInfo
			// give C:/m/heart/table_HotPointInfo.dat.
			string _bundlePath = _path+_tableName+ ".dat";
			string _str="";
			yield return fileOperation.ReadFileAsyn(_bundlePath, str =>{
				_str=str;
			});

            if (!string.IsNullOrEmpty(_str))
            {
                // If T does not implement IDataInfo, the as cast gives null and the table goes
                // down the null branch.
                IDataInfo _info = JsonUtility.FromJson<T>(_str) as IDataInfo;

				// A non-empty file always disposes and drops the old table first, so after a
				// failed parse no table is left under that name.
				if (dicTable.ContainsKey(_tableName)) {
					dicTable [_tableName].Dispose ();
					dicTable [_tableName] = null;
					dicTable.Remove (_tableName);
				}
                if (_info == null)
                {
                    if (dicTable.ContainsKey(_tableName))
                    {
                        dicTable.Remove(_tableName);
                    }
                    Debug.Log("解析数据为空！" + _tableName + _info);
                    yield break;
                }
                else
                {

                    _info.Init();
                    dicTable[_tableName] = _info;

                }	
				
			}else{
                // An empty or unread file removes the old entry without calling Dispose on it.
                if (dicTable.ContainsKey(_tableName))
                {
                    dicTable.Remove(_tableName);
                }
			}
		}


		/// <summary>
		/// 获取某数据列表
		/// </summary>
		/// <returns>The table.</returns>
		/// <param name="_tableName">Table name.</param>
		public T GetTable<T> (string _tableName) where T:class
		{
			if (dicTable.ContainsKey (_tableName)) {
				return dicTable [_tableName] as T;
			}
			return null;
		}

		public T Get<T> (string _tableName, string _key) where T:class{

			if (dicTable.ContainsKey (_tableName)) {
                return dicTable[_tableName].Get(_key) as T;
			}
			return null;
		}


		/// <summary>
		/// 清除所有数据 
		/// </summary>
		public void Clear ()
		{
			// Entries are dropped without calling Dispose on them.
			dicTable.Clear ();
		}

    }
}
