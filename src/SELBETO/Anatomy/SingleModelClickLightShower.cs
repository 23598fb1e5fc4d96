/*
 * Coroutine that loads a model bundle for anatomy display with per-part lights. It reads
 * ModelAssetsInfo, publishes the starting camera data and instantiates every listed model under a
 * persistent Root. Each MeshCollider's transform is wrapped in an AnatomyModelView, which receives
 * any AnatomyModelLight on the same GameObject. The view is then registered with anatomyOperation
 * by GameObject name. Finally it resets the camera and publishes the views with animation
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELBETO.Anatomy
{
    public class SingleModelClickLightShower : AnatomyModelShower
    {
        public override IEnumerator LoadAsynAllAssets(string _bundleId)
        {
            ModelAssetsInfo modelAssetsInfo = null;
            string bundlePath = BundleInfo.BundlePath;
            yield return resLoad.LoadAssetAsyn(bundlePath + "/ModelAssets",(p) => { },(o) => { 
                        modelAssetsInfo = o as ModelAssetsInfo;
            });
            
            Debug.Log("ModelAssets路径： " + bundlePath + "/ModelAssets" + modelAssetsInfo);
            // A missing asset list ends the coroutine before any camera data or objects are made.
            if (modelAssetsInfo == null)
            {
                yield break;
            }
          
            initCameraData = new CameraBasicData()
            {
                InitAngle = modelAssetsInfo.InitAngle,
                InitDis = modelAssetsInfo.InitDis,
                Position = modelAssetsInfo.Position
            };
            // Adds 1.5 divided by the aspect ratio, so narrower screens start farther away. A 16:9
            // view adds about 0.84, a square view adds 1.5.
            initCameraData.InitDis += 1.5f / cameraController.CurrentCamera.aspect;
            AnatomyViewModel.CurrentCameraBasicData.Value = initCameraData;

            Debug.Log(bundlePath + "/ModelAssets");

            Root = new GameObject("Root");

            // DontDestroyOnLoad keeps Root and its models across scene changes.
            UnityEngine.Object.DontDestroyOnLoad(Root);

            float time1=Time.realtimeSinceStartup;
            // 创建的模型为所有匹配到的模型
            for (int i = 0; i < modelAssetsInfo.ModelAssets.Count; i++)
            {
                GameObject _obj = null;
                yield return resLoad.LoadAssetAsyn(bundlePath + "/" + modelAssetsInfo.ModelAssets[i].Id, (p) => { }, (o) =>
                                {
                                    _obj = o as GameObject;
                                });
                 GameObject _objChild = UnityEngine.Object.Instantiate(_obj);
                 Collider[] colliders = _objChild.GetComponentsInChildren<MeshCollider>();
                 foreach (Collider collider in colliders)
                 {
                    AnatomyModelView mv=new AnatomyModelView(anatomyOperation,collider.transform);
                    // The light component is optional, and views without one are registered all
                    // the same.
                    AnatomyModelLight light= collider.gameObject.GetComponent<AnatomyModelLight>();
                    if(light!=null){
                        mv.AddOtherLight(light);
                    }

                    // 添加是否有light属性
                    anatomyOperation.AddView(collider.gameObject.name,mv);
                }
                _objChild.transform.parent = Root.transform;
            }
            float time2=Time.realtimeSinceStartup;

            ResetCamera();
            Debug.Log("模型创建时间："+(time2-time1));

            
            // Stops before publishing anything when the operation holds no views.
            if(anatomyOperation.allModelViews.Count<=0){
                yield break;
            }

            AnatomyViewModel.CurrentAnatomyModelViews.Value = anatomyOperation.allModelViews.ToList();
            AnatomyViewModel.EnableAnim.Value = false;
        }
    }
}
