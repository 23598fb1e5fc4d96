/*
 * Registers optional audio, image and video services into SimpleContext when the installer wakes,
 * right after the base installer's own Awake. Audio and video services are registered only when
 * their inspector flags are set, while image operation is registered unconditionally here.
 */
using UnityEngine;
using SELBETO;

public class GameInstall : GameInstallBase
{
    public bool audioAssetInstall = false;
    public bool avideoAssetInstall = false;
    protected override void Awake()
    {
        base.Awake();
        InstallAudio();
        InstallImageOperation();
        InstallVideoController();
    }

    /// <summary>
    /// 添加音效管理
    /// </summary>
    protected virtual void InstallAudio()
    {
        if (audioAssetInstall)
        {
            SimpleContext.Regist<IAudioManager>(MonoSingleton<AudioManager>.Instance);
            SimpleContext.Regist<IAudioLoader>(new AudioLoader(PathUtil.GetStreamingAssetsPath(), AUDIO_ROOT_PATH));
            // The manager gets the loader only after both are registered, so it reads the instance
            // just stored.
            SimpleContext.Get<IAudioManager>().AudioLoader = SimpleContext.Get<IAudioLoader>();
        }
        // Set whether or not audio was installed; GameRoot.Start reads this flag to decide whether
        // to wait for the audio list.
        GameRoot.audioLoad = audioAssetInstall;
    }

    /// <summary>
    /// 添加照片操作
    /// </summary>
    protected virtual void InstallImageOperation()
    {
        SimpleContext.Regist<IImageOperation>(new ImageOperation());
    }

    /// <summary>
    /// 添加视频控制器
    /// </summary>
    protected virtual void InstallVideoController()
    {
        if (avideoAssetInstall)
        {
            SimpleContext.Regist<IVideoController>(new VideoController());
        }
    }
}
