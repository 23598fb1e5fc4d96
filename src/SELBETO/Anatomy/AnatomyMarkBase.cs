/*
 * Holds what every hot-point marker shares: the Root transform it hangs under, its HotPointInfo,
 * and a State flag that Show sets and Hide clears. OnCreate and OnUpdate are empty hooks that
 * subclasses override. Dispose drops both references, so the identifier properties fail if read
 * afterwards.
 */
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class AnatomyMarkBase : IDisposable
    {
        protected Transform Root;
        protected HotPointInfo hotPointInfos;

        /// <summary>
        /// Reports the name of the Root transform, not anything from the hot point.
        /// </summary>
        public string RootID
        {
            get
            {
                return Root.name;
            }
        }
        public string hotID
        {
            get
            {
                return hotPointInfos.Id;
            }
        }
     
        public string Style
        {
            get
            {
                return hotPointInfos.Style;
            }
        }
        public string Type
        {
            get
            {
                return hotPointInfos.Type;
            }
        }
        public bool State { get; set; } = false;

        public AnatomyMarkBase(Transform root,HotPointInfo hotPointInfos )
        {
            Root = root;
            this.hotPointInfos=hotPointInfos;
        }
        public virtual void Show()
        {
            State = true;
        }
        public virtual void Hide()
        {
            State = false;
        }
        public virtual void OnUpdate()
        {
        }
        public virtual void Dispose()
        {
            Root = null;
            hotPointInfos = null;
        }
        public virtual void OnCreate()
        {
           
        }

    }
}
