/*
 * Loads the same bundle layout as its base animation shower, but registers each MeshCollider as a
 * SingleModelView, with no light attachment and no drag controller. Camera setup, the persistent
 * Root, the one-frame pause per model, the reset and the animation table load happen in the same
 * order as in the base class. SetAnim publishes the table at the end.
 */
using SELBETO.Anatomy;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELBETO.Anatomy
{
  public class AnimationSingleModelShower : AnimationModelShower {

    /// <summary>
    /// Chains to the base constructor, which fetches the AnimationViewModel used by SetAnim and the
    /// inherited overrides.
    /// </summary>
    public AnimationSingleModelShower():base()
    {

    }


    /// <summary>
    /// 异步资源加载
    /// </summary>
    /// <param name="_bundleId"></param>
    /// <returns></returns>
    public override IEnumerator LoadAsynAllAssets(string _bundleId)

    {
      /*初始化参数*/
      ModelAssetsInfo modelAssetsInfo;
      string bundlePath = BundleInfo.BundlePath;
      modelAssetsInfo = null;

      yield return resLoad.LoadAssetAsyn(bundlePath + "/ModelAssets", (p) => { }, (o) => { modelAssetsInfo = o as ModelAssetsInfo; });
      /*初始化镜头数据*/
      if (modelAssetsInfo == null) yield break;
      initCameraData = new CameraBasicData();
      initCameraData.InitAngle = modelAssetsInfo.InitAngle;
      initCameraData.InitDis = modelAssetsInfo.InitDis;
      initCameraData.Position = modelAssetsInfo.Position;
      // Same aspect correction as the base: the distance grows by 1 divided by the camera aspect,
      // about 0.56 at 16:9.
      initCameraData.InitDis += 1f / cameraController.CurrentCamera.aspect;
      AnatomyViewModel.CurrentCameraBasicData.Value = initCameraData;
      Debug.Log("最佳距离" + initCameraData.InitDis);
      Root = new GameObject("Root");
      GameObject.DontDestroyOnLoad(Root);
      float startTime = Time.realtimeSinceStartup;
      int index = 0;
      while (index < modelAssetsInfo.ModelAssets.Count)
      {
        GameObject _obj = null;
        yield return resLoad.LoadAssetAsyn(bundlePath + "/" + modelAssetsInfo.ModelAssets[index].Id, (p) => { }, (o) => { _obj = o as GameObject; });
        /*模型初始化*/
        GameObject _model = GameObject.Instantiate(_obj);
        _model.AddComponent<UnityAnimationCtrl>();
        _model.transform.parent = Root.transform;
        _model.transform.localPosition = Vector3.zero;

        MeshCollider[] meshColliders = _model.GetComponentsInChildren<MeshCollider>();
        foreach (var meshCollider in meshColliders)
        {
          // No AnatomyModelController is added, so these meshes get no ObjectTriggerEvent drag
          // handling from this loader.
          SingleModelView modelView = new SingleModelView(anatomyOperation, meshCollider.transform);
          anatomyOperation.AddView(meshCollider.gameObject.name, modelView);

        }
        // One frame passes per model, as in the base loader.
        yield return null;
        index++;
      }


      float endTime = Time.realtimeSinceStartup;
      Debug.Log("模型创建时间：" + (endTime - startTime));
      Reset();
      yield return MonoSingleton<DataManager>.Instance.LoadAsynData<AnimationListInfo>(ModelPath + "/", "table_Animation");
      animListInfo = MonoSingleton<DataManager>.Instance.GetTable<AnimationListInfo>("table_Animation");
      AnatomyViewModel.CurrentAnatomyModelViews.Value = anatomyOperation.allModelViews.ToList();
      SetAnim();

    }
  }
}
