using UnityEngine;
using System;

namespace SELBETO
{
    /// <summary>
    /// Registered at install as VRARMgr. It switches between VR and AR and quits both.
    /// </summary>
    public interface IVRARSetup
    {

        void SetVRAR(RUNMODEL _run);
        RUNMODEL GetState();
        void Quit();
    }
}
