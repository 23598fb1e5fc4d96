/*
 * Coroutine that loads a model bundle for anatomy display. It reads the bundle's ModelAssetsInfo,
 * publishes the starting camera data, then loads and instantiates each listed model under a
 * persistent Root. Every MeshCollider in an instance becomes a SingleAnatomyModelView, registered
 * with anatomyOperation under its GameObject name. Each one also gets an AnatomyModelController
 * pointing at the same operation. After resetting the camera, it publishes the registered views
 * and turns animation off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace SELBETO.Anatomy
{
    public class SingleModelAnatomyShower : AnatomyModelShower
    {
        public override IEnumerator LoadAsynAllAssets(string _bundleId)
        {
            ModelAssetsInfo modelAssetsInfo = null;
            string bundlePath = BundleInfo.BundlePath;
            yield return resLoad.LoadAssetAsyn(bundlePath + "/ModelAssets",(p) => { },(o) => { 
                        modelAssetsInfo = o as ModelAssetsInfo;
            });
            
            Debug.Log("ModelAssets路径： " + bundlePath + "/ModelAssets" + modelAssetsInfo);
            // Without the asset list nothing is created and no camera data is published.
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

            // Keeps Root and its models alive across scene loads.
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
                 // Only MeshColliders on active children are found, so parts without one get no
                 // view or controller.
                 Collider[] colliders = _objChild.GetComponentsInChildren<MeshCollider>();
                 foreach (Collider collider in colliders)
                 {
                    SingleAnatomyModelView mv=new SingleAnatomyModelView(anatomyOperation,collider.transform);
                    anatomyOperation.AddView(collider.gameObject.name,mv);
                    var aman= collider.gameObject.AddComponent<AnatomyModelController>();
                    aman.AnatomyOperation=anatomyOperation;
                }
                _objChild.transform.parent = Root.transform;
            }
            float time2=Time.realtimeSinceStartup;

            ResetCamera();
            Debug.Log("模型创建时间："+(time2-time1));

            
            // With no views registered, the published list and the animation flag are left
            // untouched.
            if(anatomyOperation.allModelViews.Count<=0){
                yield break;
            }
            AnatomyViewModel.CurrentAnatomyModelViews.Value = anatomyOperation.allModelViews.ToList();
            AnatomyViewModel.EnableAnim.Value = false;
        }
    }
}
