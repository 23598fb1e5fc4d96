/*
 * Implements IMarkPointCtrl by building one MarkPointCircleButton per hotspot list, keyed by the
 * list Id in dicMarkpoints and kept in currentShowMarkpoints for Update. Initialize only stores
 * the data. Buttons are created by Show and disposed by Hide, by Clear, or by Show(id) on an id
 * that is already shown. Selection and clearing act on the ObjectTriggerEvent handlers found under
 * the current model root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Loxodon.Framework.Observables;

namespace SELBETO.Anatomy
{
    public class MarkPointController : IMarkPointCtrl
    {
       

        /// <summary>
        /// Existing buttons are disposed before the new data replaces the old.
        /// </summary>
        public void Initialize(ModelHotPointList _modelHotPointList)
        {
            Clear();
            data = _modelHotPointList;
        }

        /// <summary>
        /// Dictionary.Add throws if a list Id is added twice, which is why Show() clears everything
        /// before rebuilding.
        /// </summary>
        private Dictionary<string, MarkPointBase> dicMarkpoints = new Dictionary<string, MarkPointBase>();
        private AnatomyViewModel anatomyViewModel;
        /// <summary>
        /// Show(id) sets this flag and Hide(id) resets it.
        /// </summary>
        private bool state;
        /// <summary>
        /// 热点数据列表
        /// </summary>
        private ModelHotPointList data;

        /// <summary>
        /// 当前显示的标记点
        /// </summary>
        private List<MarkPointBase> currentShowMarkpoints = new List<MarkPointBase>();

        private Dictionary<string, List<HotPointInfo>> _dichot = new Dictionary<string, List<HotPointInfo>>();

        public MarkPointController()
        {
            anatomyViewModel = ViewModelBinder.Get<AnatomyViewModel>();
        }

        public void Show(string _modleId = null)
        {
            if (data == null) return;
            MarkPointBase markPoint = null;

            // With no id, a button is created for every list under the model root without clearing
            // first, so a second call with the same data throws on a duplicate key.
            if (_modleId == null)
            {
                foreach (HotPointInfoList item in data.InfoList)
                {
                    if (item != null)
                    {
                        markPoint = new MarkPointCircleButton(AnatomyManager.Instance.CurrentModelControl.Root.transform, item.HotPointInfos);
                        currentShowMarkpoints.Add(markPoint);
                        dicMarkpoints.Add(item.Id, markPoint);
                    }
                }
                return;
            }
            // Calling this for an id that is already shown works as a toggle: the button is
            // disposed and removed.
            if (dicMarkpoints.ContainsKey(_modleId))
            {
                markPoint = dicMarkpoints[_modleId];
                currentShowMarkpoints.Remove(markPoint);
                markPoint.Dispose();
                dicMarkpoints.Remove(_modleId);
                return;

            }
            if (data == null)
            {
                Debug.LogWarning("HotPointInfo热点数据为空！");
                return;
            }

            // Ids not registered in the data's lookup give null, and then no button is created,
            // although state still becomes true.
            HotPointInfoList t = data.Get(_modleId) as HotPointInfoList;
            if (data == null)
            {
                Debug.LogWarning(_modleId + "热点数据为空！");
                return;
            }
            if (t != null)
            {
                Debug.Log(t.Type);
            }

            if (t != null)
            {
                markPoint = new MarkPointCircleButton(AnatomyManager.Instance.CurrentModelControl.Root.transform, t.HotPointInfos);
                currentShowMarkpoints.Add(markPoint);
                dicMarkpoints.Add(_modleId, markPoint);
            }
            state = true;
        }

        public void ShowByType(string _type)
        {
        }

        /// <summary>
        /// 被点击的标注点: the button named after hotspot _id gets what a pointer release on it does
        /// (it becomes the selection).
        /// </summary>
        public void SetPointState(string _id)
        {
            if (AnatomyManager.Instance.CurrentModelControl == null || AnatomyManager.Instance.CurrentModelControl.Root == null) return;
            foreach (ObjectTriggerEvent evt in AnatomyManager.Instance.CurrentModelControl.Root.GetComponentsInChildren<ObjectTriggerEvent>())
            {
                // Only mark buttons carry a release handler and are named after their hotspot id.
                if (evt.name == _id && evt.OnClickUp != null)
                {
                    // Handlers receive null in place of pointer data.
                    evt.OnClickUp(null);
                    break;
                }
            }
        }

        /// <summary>
        /// 清除所有标注状态: every mark button goes back to the size it has when the pointer leaves it.
        /// </summary>
        public void ClearMarkEffect()
        {
            // Only objects that carry both a release handler and an exit handler are treated as
            // mark buttons.
            if (AnatomyManager.Instance.CurrentModelControl == null || AnatomyManager.Instance.CurrentModelControl.Root == null) return;
            foreach (ObjectTriggerEvent evt in AnatomyManager.Instance.CurrentModelControl.Root.GetComponentsInChildren<ObjectTriggerEvent>())
            {
                if (evt.OnClickUp != null && evt.OnExit != null)
                    evt.OnExit(null);
            }
        }

        public void Show()
        {
            // Every call rebuilds from scratch. Each button is parented to the view whose ID
            // equals the list Id, falling back to the model root.
            Clear();

            if (data == null)
                return;
            MarkPointBase markPoint = null;
            foreach (HotPointInfoList item in data.InfoList)
            {
                if (item != null)
                {
                    Transform parentTransform = AnatomyManager.Instance.CurrentModelControl.Root.transform;
                    foreach (var v in anatomyViewModel.CurrentAnatomyModelViews)
                    {
                        if (string.Equals(v.ID, item.Id))
                        {
                            parentTransform = v.Trans;
                            break;
                        }
                    }

                    markPoint = new MarkPointCircleButton(parentTransform, item.HotPointInfos);
                    currentShowMarkpoints.Add(markPoint);
                    dicMarkpoints.Add(item.Id, markPoint);
                }
            }
        }

        /// <summary>
        /// Hiding disposes every button, so Show must build them again.
        /// </summary>
        public void Hide()
        {
            Clear();
        }

        public void Hide(string _modleId)
        {
            MarkPointBase markPoint = null;
            if (dicMarkpoints.ContainsKey(_modleId))
            {
                markPoint = dicMarkpoints[_modleId];
                currentShowMarkpoints.Remove(markPoint);
                markPoint.Dispose();
                dicMarkpoints.Remove(_modleId);
            }
            // The flag is reset even when that id was not shown.
            state = false;
        }

        public void Clear()
        {
            foreach (var item in dicMarkpoints)
            {
                item.Value.Dispose();
            }
            dicMarkpoints.Clear();
            currentShowMarkpoints.Clear();
        }

        public void Update()
        {
            for (int i = 0; i < currentShowMarkpoints.Count; i++)
            {
                currentShowMarkpoints[i].OnUpdate();
            }
        }
    }
}
