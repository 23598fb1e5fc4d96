/*
 * A sign label is set up under a parent Transform from a SignLabel description, then updated and
 * disposed.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 标牌接口（ModelSignInfoBase 实现）
    /// </summary>
    public interface ISignLabel : IDisposable
    {
        string ID { get; }

        void OnInit(Transform _parent, SignLabel _info);

        void OnUpdate();
    }
}
