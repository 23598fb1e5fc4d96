/*
 * A shower whose Freeze and UnFreeze do nothing, so a loaded root stays as it is when those are
 * called; loading, unloading, update, disposal and camera reset all pass straight through to
 * ModelShowerBase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 加载的模型类
    /// </summary>
    public class SceneModelShower : ModelShowerBase
    {       

        public SceneModelShower()
        {
        }

        public override void Freeze()
        {
        }

        public override void UnFreeze()
        {
        }

        public override IEnumerator LoadAsynAllAssets(string _bundleId)
        {
            return base.LoadAsynAllAssets(_bundleId);
        }

        public override void Unload()
        {
            base.Unload();
        }
        public override void Update()
        {
            base.Update();

        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void ResetCamera()
        {
            base.ResetCamera();
        }

    }
}
