/*
 * Extension method on AnatomyManager that loads a local model folder and allows only one load at a
 * time. Two static fields are shared by every call. currentBundlePath holds the last path passed
 * to Load, so asking for the same path again only runs the caller's action. isLoading turns away
 * new requests until the completion delegate chained onto _action clears it.
 */
using System;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// AR加载Manager扩展类
    /// </summary>
    public static class ARAnatomyManager
    {
        public static string currentBundlePath;
        static bool isLoading;

        /// <summary>
        /// 开始加载资源
        /// </summary>
        /// <param name="_bundleID"></param>
        /// <param name="_action"></param>
        public static void LoadModle(this AnatomyManager anatomyMgr, string _bundleID, Action _action = null)
        {
            // Only an existing directory is accepted. A URL or a missing folder returns without
            // calling _action.
            if (!System.IO.Directory.Exists(_bundleID))
            {
                Debug.LogWarningFormat(" 不存在：{0}", _bundleID);
                return;
            }


            Debug.LogFormat("是否加载: {0}", isLoading);
            if (isLoading)
            {
                /// 如果正在加载就什么也不做
                return;
            }


            //判断路径重复加载
            if (string.Compare(_bundleID, currentBundlePath) == 0)
            {
                Debug.LogFormat("加载重复：{0}", currentBundlePath);
                isLoading = false;
                if (_action != null)
                {
                    _action();
                    return;
                }
            }
            else
            {
                currentBundlePath = _bundleID;
                isLoading = true;
                // If _action is null, += leaves just this lambda. isLoading is cleared only here,
                // after the caller's own action in the chain. Until Load invokes the chain, every
                // call returns at the isLoading check.
                _action += () =>
                {
                    isLoading = false;
                    Debug.LogFormat("加载完成: {0}", !isLoading);
                };
                anatomyMgr.Load(_bundleID, _action);
            }
        }


    }

}
