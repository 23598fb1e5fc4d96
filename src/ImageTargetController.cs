/*
 * Represents one EasyAR image target as a scene object. At start it hides its children and, for
 * local sources, loads the target file, builds an easyar.ImageTarget and passes it to the assigned
 * ImageTrackerBehaviour. Cloud targets are instead supplied through SetTargetFromCloud before
 * Start. The tracker then calls OnFound, OnTracking and OnLost, which show the children, place and
 * scale the transform from the pose, and hide everything again. On destroy the target is unloaded
 * from the same tracker.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class ImageTargetController : MonoBehaviour {
    [HideInInspector]
    public bool Tracked;
    /// <summary>
    /// Decides how LoadImageTarget turns TargetPath into a URL; any value other than Absolute or
    /// StreamingAssets leaves the path unchanged.
    /// </summary>
    public easyar.PathType Type = easyar.PathType.StreamingAssets;
    public string TargetName;
    public string TargetPath;
    /// <summary>
    /// Multiplied into localScale in OnTracking; for cloud targets it is overwritten with the
    /// target's own scale.
    /// </summary>
    public float TargetSize = 1f;
    public easyar.ImageTrackerBehaviour ImageTracker;


    private easyar.Target target;
    public enum TargetType
    {
        LocalImage,
        LocalTargetData,
        Cloud
    };
    public TargetType targetType;
    /// <summary>
    /// Toggled by SetXFlip; when set, OnTracking negates the x scale before applying TargetSize.
    /// </summary>
    private bool xFlip;
    /// <summary>
    /// Set to the target's first image once the tracker reports the load, and used here only for
    /// logging its size.
    /// </summary>
    private easyar.Image targetImage;
    public easyar.Target Target()
    {
        return target;
    }

    /// <summary>
    /// Reads the live localScale, so it reflects whatever OnTracking last wrote rather than the
    /// configured TargetSize.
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
    /// Call this before Start so that Start can copy the name. The cast assumes the cloud result is
    /// an ImageTarget.
    /// </summary>
    public void SetTargetFromCloud(easyar.Target target)
    {
        this.target = target;
        targetType = TargetType.Cloud;
        easyar.ImageTarget targetData = (easyar.ImageTarget)target;
        this.TargetSize = targetData.scale();
    }

    void Start()
    {
        // Children start inactive so that attached content stays hidden until OnFound.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        switch (this.targetType)
        {
            case TargetType.LocalImage:
            case TargetType.LocalTargetData:
                StartCoroutine(LoadImageTarget());
                break;
            case TargetType.Cloud:
                // If no cloud target was set, the inspector TargetName is kept.
                if (target != null)
                {
                    this.TargetName = target.name();
                }
                break;
            default:
                break;
        }
    }

    private IEnumerator LoadImageTarget()
    {
        string path = this.TargetPath;
        switch (Type)
        {
            case easyar.PathType.Absolute:
                path = easyar.Utility.AddFileHeader(path);
                break;
            case easyar.PathType.StreamingAssets:
                path = easyar.Utility.AddFileHeader(Application.streamingAssetsPath + "/" + path);
                break;
            default:
                break;
        }
        Debug.Log("[EasyAR]:" + path);
        WWW www = new WWW(path);
        // Polls once per frame until the download completes.
        while (!www.isDone)
        {
            yield return 0;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            www.Dispose();
            yield break;
        }

        // The downloaded bytes are copied into a native EasyAR buffer, which both decode and
        // createFromTargetData read.
        byte[] bytes = www.bytes;
        easyar.Buffer buffer = easyar.Buffer.create(bytes.Length);
        IntPtr ptr = buffer.data();
        Marshal.Copy(bytes, 0, ptr, bytes.Length);

        easyar.Optional<easyar.ImageTarget> it;
        // LocalImage treats the bytes as an image file and builds the target from parameters;
        // LocalTargetData treats them as packed target data.
        if (this.targetType == TargetType.LocalImage)
        {
            easyar.Optional<easyar.Image> image = easyar.ImageHelper.decode(buffer);
            if (!image.OnSome)
            {
                // Throwing inside the coroutine ends it, so no target is stored and the tracker is
                // never called.
                throw new System.Exception("decode image file data failed");
            }

            easyar.ImageTargetParameters ip = new easyar.ImageTargetParameters();
            ip.setImage(image.Value);
            ip.setName(this.TargetName);
            ip.setScale(this.TargetSize);
            ip.setUid("");
            ip.setMeta("");

            it = easyar.ImageTarget.createFromParameters(ip);
            if (!it.OnSome)
            {
                throw new System.Exception("create image target failed from image target parameters");
            }
            image.Value.Dispose();
            buffer.Dispose();
            ip.Dispose();
        }
        else
        {
            it = easyar.ImageTarget.createFromTargetData(buffer);
            if (!it.OnSome)
            {
                throw new System.Exception("create image target failed from image target target data");
            }
            buffer.Dispose();
        }
        this.target = it.Value;
        // The texture that WWW created for the download is destroyed explicitly before the request
        // is disposed.
        GameObject.Destroy(www.texture);
        www.Dispose();
        // Without an assigned tracker the target is built but never loaded, so no tracking
        // callbacks follow.
        if (null != ImageTracker)
            ImageTracker.LoadImageTarget(this, (_target, status) => {
                // Only the first image of the target is kept.
                this.targetImage = ((easyar.ImageTarget)_target).images()[0];
                Debug.Log("[EasyAR] Targtet name: " + _target.name() + " target runtimeID: " + _target.runtimeID() + " load status: " + status);
                Debug.Log("[EasyAR] Target size"+ this.targetImage.width() +" "+ this.targetImage.height());
            });
    }

    public void SetXFlip()
    {
        this.xFlip = !this.xFlip;
    }

    /// <summary>
    /// Requires target to be set, because the log line dereferences it; the same holds for OnLost
    /// and OnFound.
    /// </summary>
    public void OnTracking(Matrix4x4 pose)
    {
        Debug.Log("[EasyAR] OnTracking targtet name: " + this.target.name());
        easyar.Utility.SetMatrixOnTransform(transform, pose);
        // The mirror and the TargetSize factor are applied on top of the transform that the pose
        // sets.
        if (this.xFlip)
        {
            Vector3 scale = transform.localScale;
            scale.x = -scale.x;
            transform.localScale = scale;
        }
        transform.localScale = transform.localScale * this.TargetSize;
    }

    public void OnLost()
    {
        Debug.Log("[EasyAR] OnLost targtet name: " + this.target.name());
        // Deactivates the object itself as well as each child; OnFound reverses both.
        this.gameObject.SetActive(false);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnFound()
    {
        Debug.Log("[EasyAR] OnFound targtet name: " + this.target.name());
        this.gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        if (null != ImageTracker)
        {
            // Uses the same tracker that loaded the target and only logs the unload result.
            ImageTracker.UnloadImageTarget(this, (target, status) => {
                Debug.Log("[EasyAR] Targtet name: " + target.name() + " Target runtimeID: " + target.runtimeID() + " load status: " + status);
            });
        }
    }
}
