/*
 * Keeps a static touch-event source that OnInit stores for shared access; the per-frame Update
 * does nothing.
 */
using UnityEngine;
using System;

namespace SELBETO
{
    [Obsolete]
    public class InputManager : MonoSingleton<InputManager>
    {
        public static ITouchEvent Touch;

        /// <summary>
        /// 初始化
        /// </summary>
        public void OnInit(ITouchEvent _touch)
        {
            Touch = _touch;
        }
        void Update()
        {
        }

    }
}
