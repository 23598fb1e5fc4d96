/*
 * Wraps one recognition image for EasyAR. Start loads local images through LoadImageTarget, which
 * reads the file's bytes, builds an ImageTarget, registers it with the tracker and hides the
 * object. Tracker events drive everything else: OnFound shows the object, sets the shared tracked
 * flag and loads the model through AnatomyManager. OnTracking applies each pose and forwards
 * position and angles through ARViewModel callbacks. OnLost and OnStop schedule Update to hide the
 * object 0.4 seconds later if nothing is tracked. ARMgr sets the public fields right after
 * instantiation, before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using easyar;
using System.Runtime.InteropServices;
using UnityEngine;
using SELBETO.Anatomy;

namespace SELBETO
{
    /// <summary>图片识别器</summary>
    public class EasyImageTargetController : MonoBehaviour
    {
        public enum TargetType
        {
            LocalImage,
            LocalTargetData,
            Cloud
        }
        /// <summary>
        /// Passed as the scale of a target built from an image; SetTargetFromCloud replaces it with
        /// the cloud target's scale.
        /// </summary>
        public float TargetSize = 1f;
        /// <summary>
        /// Sent through ARTrackScale once a model finishes loading; ARMgr sets it from
        /// ARConfig.dat.
        /// </summary>
        public float modleSize = 1f;
        [HideInInspector]
        public bool Tracked;
        public string TargetName;
        public PathType Type = PathType.StreamingAssets;
        public string TargetPath;
        public string modelCN;//汉语名称
        public string modelPath;
        public EasyImageTrackerBehaviour ImageTracker;
      
        private Target target;

        public TargetType targetType;

        private bool xFlip = false;

        private Image targetImage;

        public Vector3 offPosition = Vector3.zero;

        public Vector3 offEularAngle = Vector3.zero;

        public Vector3 OffPosition { set { offPosition = value; } }
        public Vector3 OffEulerAngle { set { offEularAngle = value; } }
        public easyar.Target Target()
        {
            return target;
        }

        /// <summary>
        /// Width and height are the local scale, which each tracked pose rewrites.
        /// </summary>
        public float TargetWidth
        {
            get
            {
                return this.transform.localScale.x;
            }
        }

        public float TargetHeight
        {
            get
            {
                return this.transform.localScale.y;
            }
        }

        /// <summary>
        /// Must run before Start so Start takes the Cloud branch and loads nothing from disk. The
        /// target is cast to ImageTarget to read its scale.
        /// </summary>
        public void SetTargetFromCloud(Target target)
        {
            this.target = target;
            this.targetType = TargetType.Cloud;
            ImageTarget imagetarget = target as ImageTarget;
            this.TargetSize = imagetarget.scale();
        }
        /// <summary>
        /// isUpdate marks a pending delayed check and lastTime stores when it was scheduled; Update
        /// acts on them together.
        /// </summary>
        bool isUpdate = false;
      
        float lastTime;

        protected ARViewModel arViewModel;

        void Start()
        {
            lastTime = Time.time;
            arViewModel = ViewModelBinder.Get<ARViewModel>();
            switch (targetType)
            {
                case TargetType.LocalImage:
                case TargetType.LocalTargetData:
                    StartCoroutine(this.LoadImageTarget());
                    break;
                case TargetType.Cloud:
                    // A cloud target only copies its name here; nothing is loaded.
                    if (target != null)
                    {
                        TargetName = this.target.name();
                    }
                    return;
            }
        }
        IEnumerator LoadImageTarget()
        {
            string path = this.TargetPath;

            switch (Type)
            {
                case PathType.Absolute:
                    path = Utility.AddFileHeader(path);
                    if (!path.StartsWith("file://")) path = "file://" + path;
                    break;
                case PathType.StreamingAssets:
                    path = Utility.AddFileHeader(path);
                    break;
            }
            using (WWW www = new WWW(path))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogErrorFormat("加载错误：{0}，错误路径{1}", www.error,path);
                    www.Dispose();
                    yield break;
                }

                var data = www.bytes;

                // The downloaded bytes are copied into a native EasyAR buffer, because the decoder
                // and target factory read from that buffer.
                using (var buffer = Buffer.create(data.Length))
                {
                    var ptr = buffer.data();
                    Marshal.Copy(data, 0, ptr, data.Length);

						Optional<ImageTarget> imagetarget;

						switch (targetType)
						{
							// LocalImage decodes an image file; every other type reaching here
							// treats the bytes as target data. A thrown exception ends the
							// coroutine, so no target is registered.
							case TargetType.LocalImage:
								var image = ImageHelper.decode(buffer);
								if (!image.OnSome)
								{
									throw new System.Exception("decode image file data failed");
								}
								using (var parameters = new ImageTargetParameters())
								{
									parameters.setImage(image.Value);
									parameters.setName(TargetName);
									parameters.setScale(TargetSize);
									parameters.setUid("");
									parameters.setMeta("");
									imagetarget = ImageTarget.createFromParameters(parameters);
									if (!imagetarget.OnSome)
									{
										throw new System.Exception("create image target failed from image target parameters");
									}
									image.Value.Dispose();
									buffer.Dispose();
									parameters.Dispose();
								}
								break;
							default:
								imagetarget = ImageTarget.createFromTargetData(buffer);
								if (!imagetarget.OnSome)
								{
									throw new System.Exception("create image target failed from image target target data");
								}
								buffer.Dispose();
								break;
						}
						// set target before the next yield
						target = imagetarget.Value;
						// The texture WWW created from the bytes is destroyed here, since only the
						// native target is needed.
						Object.Destroy(www.texture);
						www.Dispose();
					}
            }

            // Without a tracker the target is built but never registered, and the object stays
            // active.
            if (ImageTracker == null)
            {
                yield break;
            }
            // On completion, the tracker callback keeps the target's first image.
            ImageTracker.LoadImageTarget(this, (Target _target, bool status) =>
            {
                targetImage = (_target as ImageTarget).images()[0];
            });
            // Hidden until OnFound shows it again.
            gameObject.SetActive(false);
        }



        void Update()
        {
            // Example: OnLost at t = 10 sets the flag, and the first Update after t = 10.4 fires
            // the callback once and clears the flag. The object is hidden only if nothing was
            // found again in between.
            if (isUpdate && Time.time - lastTime > 0.4f)
            {
                if (arViewModel.ARTrackerDelayUpdate != null)
                {
                    arViewModel.ARTrackerDelayUpdate(Time.time);
                }
                isUpdate = false;
                if (!arViewModel.ARTrackered.Value)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
        public void SetXFlip()
        {
            xFlip = !xFlip;
        }
        public void OnTracking(Matrix4x4 pose)
        {
            // Poses are ignored while no target is marked tracked, which includes after
            // SetARTracker resets the flag.
            if (!arViewModel.ARTrackered.Value)
            {
                return;
            }
            Utility.SetMatrixOnTransform(transform, pose);

            // The mirror is applied after each pose, because SetMatrixOnTransform rewrites the
            // scale every frame.
            if (xFlip)
            {
                var scale = transform.localScale;
                scale.x = -scale.x;
                transform.localScale = scale;
            }

            // Angles are forwarded only while no model load is running; position is forwarded on
            // every tracked frame.
            if (arViewModel.IsARLoading.Value&& arViewModel.ARTrackQuaternion != null)
            {
                arViewModel.ARTrackQuaternion(transform.GetChild(0).eulerAngles);
            }
            if (arViewModel.ARTrackPosition!=null)
            {
                arViewModel.ARTrackPosition(transform.GetChild(0).position);
            } 
        }

        public void OnLost()
        {
            Debug.Log("[EasyAR] OnLost targtet name: " + target.name());
            arViewModel.ARTrackered.Value = false;
            // Schedules the delayed check in Update that hides this object if no target is found
            // within 0.4 seconds.
            isUpdate = true;
            lastTime = Time.time;
        }

        public void OnStop()
        {
            isUpdate = true;
            lastTime =Time.time;
        }

        public void OnFound()
        {
            isUpdate = true;
            lastTime = Time.time;
            Debug.Log("[EasyAR] OnFound targtet name: " + target.name());
            this.gameObject.SetActive(true);
            arViewModel.ARTrackered.Value = true;
            // Loading needs a path, a built target and a tracker. Otherwise the object is only
            // shown and marked tracked.
            if (TargetPath != null && target != null && ImageTracker != null)
            {
                // IsARLoading works as a lock: it is set false while a model loads, so other
                // OnFound calls in the meantime skip loading.
                if (arViewModel.IsARLoading.Value)
                {
                    arViewModel.IsARLoading.Value = false;
                    //检测模型文件是否存在
                    if (!System.IO.Directory.Exists(modelPath))
                    {
                        Debug.LogError("模型不存在:" + modelPath);
                        MessageData<string, System.Action> msgData = 
                            new MessageData<string, System.Action>(modelCN + "模型未下载，请您先下载模型", () =>
                            {
                                arViewModel.IsARLoading.Value = true;
                            });
                        MonoSingleton<UIManager>.Instance.ShowUIView<MessageBoxWinow>(msgData);
                        return;
                    }
                    MonoSingleton<AnatomyManager>.Instance.Load(modelPath, () =>
                    {
                        Debug.Log("============================" + arViewModel.ARTrackered.Value);
                        // The scale is sent only if a target is still tracked when loading
                        // finishes. The lock is released in either case.
                        if (arViewModel.ARTrackered.Value&& arViewModel.ARTrackScale != null)
                        {
                            arViewModel.ARTrackScale.Invoke(modleSize);        
                        }
                        arViewModel.IsARLoading.Value = true;
                    });
                }
            }
        }

        void OnDestroy()
        {
            // Removes this target from the tracker when the object is destroyed, e.g. by
            // ARMgr.ClearTarget; the completion callback does nothing.
            if (ImageTracker != null)
            {
                ImageTracker.UnloadImageTarget(this, (easyar.Target target, bool status) =>
                {
                   
                });
            }
        }

    }
}
