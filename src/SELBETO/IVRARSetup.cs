using UnityEngine;
using System;

namespace SELBETO
{
    /// <summary>
    /// Registered at install as VRARMgr. It sets or closes the current model.
    /// </summary>
    public interface IVRARSetup : IDisposable
    {

        void SetCurrentModel(string modelPath);
        void CloseModel();
    }
}
