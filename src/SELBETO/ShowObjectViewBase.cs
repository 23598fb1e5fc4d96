/*
 * Holds the state of a part view: visibility, selection, transparency, drag permission, level and
 * identifying strings, with change callbacks for visibility, selection and transparency. Regist
 * enters the view in ShowObjectManager under its ObjectID. Start hooks the visibility callback to
 * propagate up the hierarchy. Hiding a child marks the parent hidden and fires its callback in
 * turn. Showing a child asks the parent to ShowAll, which marks it visible only when all its
 * direct children are visible. Sign labels are shown and hidden through ModelSignInfoManager,
 * keyed by this transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class ShowObjectViewBase : ObjectControlBase, IShowObjectView
    {
        protected bool mIsDragEnable = false;

        protected bool mSelectState = false;

        protected bool mTransparentState = false;

        protected bool mState = true;

        protected Action<bool> mVisibleChanged;

        protected Action<bool> mTransparentChanged;

        protected Action<bool> mSelectedChanged;

        [SerializeField]
        private int mLevel = 0;

        public string mID;

        public string mIndex;

        public string mName;

        protected bool mSignLabelState = false;

        protected List<GameObject> signLabelObjList = new List<GameObject>();

        protected IShowObjectView currentObjectView;
        protected IShowObjectView[] showObjectViews;
        protected IShowObjectView parentObjectView;

        public bool IsDragEnable
        {
            get
            {
                return this.mIsDragEnable;
            }

            set
            {
                this.mIsDragEnable = value;
            }
        }

        public ISceneObject SceneObject
        {
            get
            {
                return this;
            }
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        public Transform Transform
        {
            get
            {
                return trans;
            }
        }

        public bool SelectState
        {
            get
            {
                return mSelectState;
            }

            set
            {
                mSelectState = value;
            }
        }

        public bool State
        {
            get
            {
                return mState;
            }

            set
            {
                mState = value;
            }
        }
        public bool TransparentState
        {
            get
            {
                return mTransparentState;
            }
        }


        public virtual Action<bool> VisibleChanged
        {
            get
            {
                return mVisibleChanged;
            }

            set
            {
                mVisibleChanged = value;
            }
        }

        public Action<bool> TransparentChanged
        {
            get
            {
                return mTransparentChanged;
            }

            set
            {
                mTransparentChanged = value;
            }
        }

        public Action<bool> SelectedChanged
        {
            get
            {
                return mSelectedChanged;
            }

            set
            {
                mSelectedChanged = value;
            }
        }

        public int Level
        {
            get
            {
                return mLevel;
            }

            set
            {
                mLevel = value;
            }
        }

        public string ID
        {
            get
            {
                return mID;
            }

            set
            {
                mID = value;
            }
        }

       
        public string Index
        {
            get
            {
                return mIndex;
            }

            set
            {
                mIndex = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        public bool SignLabelState
        {
            get
            {
                return mSignLabelState;
            }

            set
            {
                mSignLabelState = value;
            }
        }

        public override void Regist()
        {
            base.Regist();
            ShowObjectManager.Instance.RegistObject(this.ObjectID,this);
        }

        /// <summary>
        /// The object must have a parent by Start, because trans.parent is used without a check.
        /// </summary>
        protected virtual void Start()
        {
            
            mSelectState = false;
            currentObjectView = this;
            // GetComponentsInChildren includes this object's own view as well as all descendants;
            // ShowAll filters them down to direct children.
            showObjectViews = GetComponentsInChildren<IShowObjectView>();
            parentObjectView = trans.parent.GetComponent<IShowObjectView>();
            // Added with +=, so a callback set before Start is kept, but assigning VisibleChanged
            // afterwards replaces this one. On hide, the parent's State is set directly, not
            // through Hide, so its renderers stay on. Its callback then cascades the hide to the
            // top.
            mVisibleChanged += (o) =>
            {
                if (parentObjectView != null)
                {
                    if (o)
                    {
                        parentObjectView.ShowAll();
                    }
                    else
                    {
                        parentObjectView.State = false;
                        if (parentObjectView.VisibleChanged != null)
                        {
                            parentObjectView.VisibleChanged(false);
                        }
                            
                    }
                }
            };


        }

        public virtual void DisplayHighLight()
        {
            if (mSelectState)
            {
                return;;
            }
            mSelectState = true;
            if (mSelectedChanged!=null)
            {
                mSelectedChanged(true);
            }
        }

        public virtual void DisplayNormal()
        {
            if (!mSelectState)
            {
                return;;
            }

            mSelectState = false;
            if (mSelectedChanged != null)
            {
                mSelectedChanged(false);
            }
        }

        public virtual void Show()
        {
            if (mState)
            {
                return;
            }
            mState = true;
            if (mVisibleChanged!=null)
            {
                mVisibleChanged(true);
            }
        }

        public virtual void Hide()
        {
            if (!mState)
            {
                return;
            }
            mState = false;
            if (mVisibleChanged != null)
            {
                mVisibleChanged(false);
            }

            // Hiding a part also deselects it.
            DisplayNormal();
        }

        /// <summary>
        /// The base only sets the flag and fires no callback; ShowObjectView overrides both methods
        /// to swap materials and notify.
        /// </summary>
        public virtual void SetTransparent()
        {
            mTransparentState = true;
        }

        public virtual void SetNoTransparent()
        {
            mTransparentState = false;

           
        }

        /// <summary>
        /// The calls are virtual, so subclasses reset their own visuals in this order: label off,
        /// shown, deselected, opaque.
        /// </summary>
        public virtual void OnReset()
        {
            HideSignLabel();
            Show();
            DisplayNormal();
            SetNoTransparent();
        }

        /// <summary>
        /// Returns at the first hidden direct child. For example, with children A visible and B
        /// hidden, the parent stays hidden. It sets mState directly without calling Show, so no
        /// renderers are re-enabled.
        /// </summary>
        public void ShowAll()
        {
            for (int i = 0; i < showObjectViews.Length; i++)
            {
                if (showObjectViews[i].Transform.parent == currentObjectView.Transform)
                {
                    if (!showObjectViews[i].State)
                    {
                        return;
                    }
                }
            }
            mState = true;
            if (mVisibleChanged != null)
            {
                mVisibleChanged(true);
            }
        }


        public virtual void ShowSignLabel()
        {
            if (mSignLabelState)
            {
                return;
            }
            // The flag is set before the lookup, so if the lookup fails later calls still return
            // early until HideSignLabel clears it.
            mSignLabelState = true;
            var signInfo= ShowObjectManager.Instance.GetSignLabelInfo(ID);
            if (signInfo==null)
            {
                Debug.Log("获取标记点数据失败!");
                return;
            }

            ModelSignInfoManager.Instance.Show(trans, signInfo);
        }

        public virtual void HideSignLabel()
        {
            if (!mSignLabelState)
            {
                return;
            }
            mSignLabelState = false;
            ModelSignInfoManager.Instance.Hide(trans);
        }

        protected override void OnDestroy()
        {
            // Hides the label even when the flag says none is shown.
            ModelSignInfoManager.Instance.Hide(trans);
            base.OnDestroy();
          
        }
    }
}
