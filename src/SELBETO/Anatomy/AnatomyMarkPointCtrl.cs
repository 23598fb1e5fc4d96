/*
 * Builds hotspot marks under each loaded anatomy model view and tracks which marks are selected.
 * Initialize picks a mark class from each hotspot's Style string and hands styles 0–2 the
 * callbacks InitMarkMeshRenderer and SetSelectMarkColor, and style 3 the callbacks SetMarkStyple
 * and SetMarkClick. The registration callbacks store a renderer per hotspot id in dicMRender. The
 * toggle callbacks swap that renderer's material or texture and keep the original in lastMatList
 * or lastTextList so that ClearMarkEffect can restore it. Show, Hide, ShowByType and Update are
 * forwarded to the marks in MarkList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELBETO.Anatomy;
using DG.Tweening;
using UnityEngine.UI;
using Loxodon.Framework.Observables;
using TouchScript.Pointers;
using System.IO;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 热点创建
    /// </summary>
    public class AnatomyMarkPointCtrl : IMarkPointCtrl
    {
        /// <summary>
        /// Only Show(), Hide() and ShowByType change this flag; the per-model Show(string) and
        /// Hide(string) leave it as it was.
        /// </summary>
        private bool isPointShow;
        /// <summary>
        /// 器官icon状态列表
        /// </summary>
       
        private Dictionary<string, bool> markStateList = new Dictionary<string, bool>(6);
        /// <summary>
        /// Initialize only appends to this list, so marks from an earlier Initialize stay until
        /// Clear disposes them.
        /// </summary>
        protected List<AnatomyMarkBase> MarkList = new List<AnatomyMarkBase>();

        public bool PointShow
        {
            get
            {
                return isPointShow;
            }
        }

        

        /// <summary>
        /// 器官Icon贴图列表
        /// </summary>
        private Dictionary<string, Texture2D> lastTextList = new Dictionary<string, Texture2D>();
        /// <summary>
        /// 保存MeshRenderer
        /// </summary>
        private Dictionary<string, MeshRenderer> dicMRender = new Dictionary<string, MeshRenderer>();
        /// <summary>
        /// 器官材质列表
        /// </summary>
        private Dictionary<string, Material> lastMatList = new Dictionary<string, Material>(6);
        /// <summary>
        /// Only the most recently cloned highlight material is kept here; earlier clones stay
        /// referenced only by their renderers.
        /// </summary>
        private Material materialSelected;
        protected AnatomyViewModel anatomyViewModel;
        protected ModelHotPointList data;

        /// <summary>
        /// Subscribes ClickModel to the view model's ClickObject so that a click reported with no
        /// object clears the selections.
        /// </summary>
        public AnatomyMarkPointCtrl()
        {
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
            anatomyViewModel.ClickObject += ClickModel;
        }

        /// <summary>
        /// Runs only at garbage collection; while ClickObject holds ClickModel, the view model
        /// keeps a reference to this instance.
        /// </summary>
        ~AnatomyMarkPointCtrl()
        {
            if (anatomyViewModel != null)
            {
                anatomyViewModel.ClickObject -= ClickModel;
                anatomyViewModel = null;
            }
        }
        /// <summary>
        /// 初始化热点
        /// </summary>
        public void Initialize(ModelHotPointList _modelHotPointList)
        {
            // Selections are restored first because restoring looks the renderers up in
            // dicMRender, which is cleared next.
            ClearMarkEffect();
            dicMRender.Clear();
            data = _modelHotPointList;
            if (data == null) return;

            foreach (var item in data.InfoList)
            {
                // Marks attach to the Transform of the current model view whose ID equals the
                // hotspot list's Id; lists with no such view are skipped.
                Transform root = GetViewTransform(item.Id);
                if (item == null || root == null) continue;
                foreach (var element in item.HotPointInfos)
                {
                    AnatomyCircleMark mark;
                    // Style "0" to "3" choose a button class with callbacks; any other value,
                    // including null, builds a plain AnatomyCircleMark with no callbacks.
                    switch (element.Style)
                    {
                        case "0":
                            mark = new AnatomyCircleMarkButton0(root, element, InitMarkMeshRenderer, SetSelectMarkColor);
                            break;

                        case "1":
                            mark = new AnatomyCircleMarkButton1(root, element, InitMarkMeshRenderer, SetSelectMarkColor);
                            break;

                        case "2":
                            mark = new AnatomyCircleMarkButton2(root, element, InitMarkMeshRenderer, SetSelectMarkColor);
                            break;

                        case "3":
                            mark = new AnatomyCircleMarkButton3(root, element, SetMarkStyple, SetMarkClick);
                            break;

                        default:
                            mark = new AnatomyCircleMark(root, element);
                            break;

                    }
                    
                    UnityEngine.Debug.Log("创建热点");
                    mark.OnCreate();
                    MarkList.Add(mark);
                }
            }
        }
        /// <summary>
        /// 被点击的标注点
        /// </summary>
        public void SetPointState(string _id)
        {
            // Replays a click on the first mark whose hotID equals _id by calling its actionClick
            // with that id; if no mark matches or the mark has no actionClick, nothing happens.
            for (int i = 0; i < MarkList.Count; i++)
            {
                AnatomyCircleMark circleMark = MarkList[i] as AnatomyCircleMark;
                if (circleMark.hotID.Equals(_id))
                {
                    if (circleMark.actionClick != null)
                        circleMark.actionClick(circleMark.hotID);
                    break;
                }
            }
        }
        /// <summary>
        /// 设置器官所有标注Icon图片
        /// </summary>
        private void SetMarkStyple(object _obj, string id)
        {
            // Finds the style entry with this id in the current model's markStyleDataList and
            // loads its markIconName PNG into the renderer's own material. With no entry or no
            // file, the texture is left as it was, and the renderer is registered under id in both
            // cases.
            if (_obj != null)
            {
                MeshRenderer m = (_obj as GameObject).GetComponent<MeshRenderer>();
                MarkStyleDataList markStyleDataList = AnatomyManager.Instance.CurrentModelControl.markStyleDataList;
                for (int i = 0; i < markStyleDataList.InfoList.Count; i++)
                {
                    if (id.Equals(markStyleDataList.InfoList[i].Id))
                    {
                        Texture2D texture2D = getTexture(markStyleDataList.InfoList[i].markIconName);
                        if (texture2D != null)
                            m.material.mainTexture = texture2D;
                        UnityEngine.Debug.Log("设置：" + id);
                        break;

                    }
                }
                dicMRender.Add(id, m);

            }

        }
        /// <summary>
        /// 获取标注状态
        /// </summary>
        public bool GetMarkState(string _name)
        {
            // Entries are only ever added as true, so in practice the presence of the key decides
            // the result.
            if (markStateList.ContainsKey(_name) && markStateList[_name])
                return true;
            return false;
        }
        /// <summary>
        /// Caches the last loaded config icon and its name, so that marks sharing a configIconName
        /// reuse one texture instead of reading the file again.
        /// </summary>
        private Texture2D iconConfigTexture2D;
        private string configIconName;
        /// <summary>
        /// 设置标注Icon图片
        /// </summary>
        private void SetMarkClick(string id)
        {
            // Toggles a style-3 mark. The first call for an id saves its texture and shows the
            // config icon, and the next call restores the saved texture. Ids with no registered
            // renderer are ignored.
            if (!dicMRender.ContainsKey(id))
                return;

            if (!lastTextList.ContainsKey(id))
            {
                // Without multi-select, the marks already selected are restored and forgotten
                // first. For example, with A selected, a click on B leaves lastTextList as {B}
                // when RightMultiBtnActive is false, and as {A, B} when it is true.
                if (lastTextList.Count > 0)
                {
                    if (!anatomyViewModel.RightMultiBtnActive.Value)
                    {
                        foreach (var item in lastTextList)
                            dicMRender[item.Key].material.mainTexture = item.Value;
                        lastTextList.Clear();
                    }
                }

                // The explicit cast throws if the current main texture is a Texture that is not a
                // Texture2D.
                lastTextList.Add(id, (Texture2D)dicMRender[id].material.mainTexture);
                MarkStyleDataList markStyleDataList = AnatomyManager.Instance.CurrentModelControl.markStyleDataList;
                for (int i = 0; i < markStyleDataList.InfoList.Count; i++)
                {
                    var markStyleInfo = markStyleDataList.InfoList[i];
                    if (id.Equals(markStyleInfo.Id))
                    {
                        // If no entry matches or the file fails to load, the texture applied next
                        // is whatever was cached by an earlier call, or null on the first call.
                        if (configIconName != markStyleInfo.configIconName)
                        {
                            Texture2D texture2D = getTexture(markStyleInfo.configIconName);
                            if (texture2D != null)
                            {
                                iconConfigTexture2D = texture2D;
                                configIconName = markStyleInfo.configIconName;
                            }
                        }
                        break;

                    }
                }
                dicMRender[id].material.mainTexture = iconConfigTexture2D;
                // Two ids whose renderers share a GameObject name share one state entry, so
                // deselecting either of them removes it.
                if (!markStateList.ContainsKey(dicMRender[id].name))
                    markStateList.Add(dicMRender[id].name, true);

            }
            else
            {
                dicMRender[id].material.mainTexture = lastTextList[id];
                lastTextList.Remove(id);
                markStateList.Remove(dicMRender[id].name);

            }

        }
        /// <summary>
        /// 获取Icon贴图
        /// </summary>
        private Texture2D getTexture(string pngName)
        {
            if (string.IsNullOrEmpty(pngName))
                return null;
            // For example, a pngName of "a" resolves to LoadModelPath + "/markIcon/a.png"; a
            // missing file yields null.
            var resPath = anatomyViewModel.LoadModelPath + "/markIcon/" + pngName + ".png";
            if (!File.Exists(resPath))
                return null;
            FileStream files = new FileStream(resPath, FileMode.Open, FileAccess.Read);
            files.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[files.Length];
            files.Read(bytes, 0, (int)files.Length);
            files.Close();
            files.Dispose();
            files = null;
            // The 64×64 size is only the starting size, because LoadImage resizes the texture to
            // the PNG's own dimensions. Each call creates a new texture.
            Texture2D texture2D = new Texture2D(64, 64);
            texture2D.LoadImage(bytes);
            return texture2D;
        }
        /// <summary>
        /// 获取MeshRenderer
        /// </summary>
        private void InitMarkMeshRenderer(object _obj, string id)
        {
            // A null object is ignored; a second registration under the same id throws from
            // Dictionary.Add.
            if (_obj != null)
            {
                MeshRenderer m = (_obj as GameObject).GetComponent<MeshRenderer>();
                dicMRender.Add(id, m);

            }
        }
        /// <summary>
        /// 设置器官标注点颜色
        /// </summary>
        private void SetSelectMarkColor(string id)
        {

            // Toggles the emission highlight of a style 0–2 mark, applying the same single-select
            // rule as SetMarkClick. Selecting clones the current shared material, sets its
            // _EmissionColor to cyan (0, 1, 1) and saves the original; selecting the same id again
            // puts the original back.
            if (!dicMRender.ContainsKey(id))
                return;


            UnityEngine.Debug.Log("ID:" + id);
            if (!lastMatList.ContainsKey(id))
            {
                UnityEngine.Debug.Log("=========ID:" + id);
                if (lastMatList.Count > 0)
                {
                    if (!anatomyViewModel.RightMultiBtnActive.Value)
                    {
                        foreach (var item in lastMatList)
                            dicMRender[item.Key].sharedMaterial = item.Value;
                        lastMatList.Clear();
                    }
                }
                // Editing a clone leaves the original shared material unchanged, including on any
                // other renderer that uses it.
                materialSelected = UnityEngine.Object.Instantiate<Material>(dicMRender[id].sharedMaterial);
                materialSelected.SetColor("_EmissionColor", new Color(0, 1, 1));

                lastMatList.Add(id, dicMRender[id].sharedMaterial);
                dicMRender[id].sharedMaterial = materialSelected;
                if (!markStateList.ContainsKey(dicMRender[id].name))
                    markStateList.Add(dicMRender[id].name, true);

            }
            else
            {
                dicMRender[id].sharedMaterial= lastMatList[id];
                lastMatList.Remove(id);
                markStateList.Remove(dicMRender[id].name);
            }

        }
        /// <summary>
        /// 清除所有标注状态
        /// </summary>
        public void ClearMarkEffect()
        {
            // Puts every saved texture and material back and forgets all selection state. This
            // needs the selected ids to still be present in dicMRender.
            foreach (var item in lastTextList)
                dicMRender[item.Key].material.mainTexture = item.Value;
            foreach (var item in lastMatList)
                dicMRender[item.Key].sharedMaterial = item.Value;
            lastMatList.Clear();
            lastTextList.Clear();
            markStateList.Clear();
        }
        /// <summary>
        /// 器官被点击
        /// </summary>
        private void ClickModel(GameObject gameObject)
        {
            // Only a click reported with no GameObject clears the selections; clicks on an object
            // are ignored here.
            if (gameObject == null)
            {
                ClearMarkEffect();
            }
        }
        /// <summary>
        /// Restores the selections, forgets the renderers and disposes each mark before emptying
        /// MarkList.
        /// </summary>
        public void Clear()
        {
            Debug.Log("清除热点。。。。。");
            ClearMarkEffect();
            dicMRender.Clear();
            for (int i = 0; i < MarkList.Count; i++)
            {
                MarkList[i].Dispose();
                MarkList[i] = null;
            }

            MarkList.Clear();
        }

        public void Hide()
        {
            isPointShow = false;
            for (int i = 0; i < MarkList.Count; i++)
            {
                MarkList[i].Hide();
            }
        }

        /// <summary>
        /// Hides only the marks whose RootID equals the given model id; PointShow is not changed.
        /// </summary>
        public void Hide(string _modleId)
        {
            for (int i = 0; i < MarkList.Count; i++)
            {
                if (MarkList[i].RootID == _modleId)
                {
                    MarkList[i].Hide();
                }
            }
        }

        /// <summary>
        /// Despite the parameter name, this compares hotspot ids and returns the Type of the first
        /// mark whose hotID matches. It logs every hotID it passes before a match and returns null
        /// if there is no match.
        /// </summary>
        public string GetMarkType(string _modelId)
        {
            for (int i = 0; i < MarkList.Count; i++)
            {
                if (MarkList[i].hotID == _modelId)
                {
                    return MarkList[i].Type;
                }
                Debug.Log(MarkList[i].hotID);
            }
            return null;
        }
        public void Show()
        {
            isPointShow = true;
            for (int i = 0; i < MarkList.Count; i++)
            {
                MarkList[i].Show();
            }
        }

        public void Show(string _modleId)
        {
            for (int i = 0; i < MarkList.Count; i++)
            {
                if (MarkList[i].RootID == _modleId)
                {
                    MarkList[i].Show();
                }

            }
        }
        /// <summary>
        /// Hides every mark and then shows those of the given type; PointShow becomes true even
        /// when no mark matches.
        /// </summary>
        public void ShowByType(string type)
        {
            Hide();
            for (int i = 0; i < MarkList.Count; i++)
            {
                if (MarkList[i].Type == type)
                {
                    MarkList[i].Show();
                }
            }
            isPointShow = true;
        }

        /// <summary>
        /// Forwards OnUpdate to each mark in the order they were created.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MarkList.Count; i++)
            {
                MarkList[i].OnUpdate();
            }
        }

        /// <summary>
        /// Returns the Trans of the first non-null current view whose ID equals _id, or null if
        /// there is none.
        /// </summary>
        protected Transform GetViewTransform(string _id)
        {
            foreach (var view in anatomyViewModel.CurrentAnatomyModelViews)
            {
                if (view == null)
                    continue;
                if (string.Equals(view.ID, _id))
                {
                    return view.Trans;
                }
            }
            return null;
        }

        
    }
}
