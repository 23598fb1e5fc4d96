/*
 * Tracks an on/off state for each tree button, keyed by view ID, in a static dictionary shared by
 * every ShowObjectManager and kept for the life of the application domain. Each method first looks
 * the ID up in dicAllView and does nothing, or returns false, for an unknown view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public static class ShowObjectManagerExtenstion
    {
        /// <summary>
        /// An absent key counts as off; entries are never removed.
        /// </summary>
        private static Dictionary<string, bool> treeBtnSateDic = new Dictionary<string, bool>();
        /**
         * 设置TreeButton显示状态
         * param: ID - 物体的ID
         */
        public static void SetTreeButtionAction(this ShowObjectManager showOMgr, string _id)
        {
            // The first call stores true and each later call flips it, so three calls leave true,
            // false, true in turn.
            if (showOMgr.dicAllView.ContainsKey(_id))
            {
                IShowObjectView view = showOMgr.dicAllView[_id];
                if (!treeBtnSateDic.ContainsKey(view.ID))
                {
                    treeBtnSateDic.Add(view.ID, true);
                }
                else
                {
                    bool rs = treeBtnSateDic[view.ID];
                    treeBtnSateDic[view.ID] = !rs;
                }
            }
        }
        /**
         * 子列子TreeButton可见性
         * param: ID - 物体的ID
         */
        public static void InitChildTreeButtionAction(this ShowObjectManager showOMgr, string _id)
        {
            if (showOMgr.dicAllView.ContainsKey(_id))
            {
                IShowObjectView view = showOMgr.dicAllView[_id];
                // Only turns an on state off; a view with no entry stays without one.
                if (treeBtnSateDic.ContainsKey(view.ID))
                {
                    if (treeBtnSateDic[view.ID] == true)
                        treeBtnSateDic[view.ID] = false;
                }
            }
        }

        /**
         * 获取TreeButton状态
         * param: ID - 物体的ID
         * 
         */
        public static bool GetTreeButtionAction(this ShowObjectManager showOMgr, string _id)
        {
            if (showOMgr.dicAllView.ContainsKey(_id))
            {
                IShowObjectView view = showOMgr.dicAllView[_id];
                return (treeBtnSateDic.ContainsKey(view.ID) && (treeBtnSateDic[view.ID] == true));
            }
            return false;
        }
    }
}
