/*
 * Shower base for anatomy models that resets its camera on each RESET message, listening while
 * active and not listening while frozen or unloaded. The constructor subscribes at once, Freeze
 * unsubscribes and also resets the operation's command manager, and UnFreeze subscribes again.
 */
using Loxodon.Framework.Messaging;
using SELBETO.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SELBETO.Anatomy
{
    public class AnatomyModelShowerBase : ModelShowerBase
    {
        protected AnatomyOperation anatomyOperation;
        protected IMessenger messager;
        protected ICameraController cameraController;
        protected CameraBasicData initCameraData;
        public AnatomyModelShowerBase()
        {
            anatomyOperation = new AnatomyOperation();
            messager = SimpleContext.Get<IMessenger>();
            cameraController = SimpleContext.Get<ICameraController>();
            // The subscription starts at construction, before any asset is loaded.
            messager.AddListener(AnatomyMessageType.RESET.ToString(), Reset);
        }
        public virtual void Reset()
        {
            ResetCamera();
        }

        public override void ResetCamera()
        {
            // This class never sets initCameraData; until a subclass does, a reset goes out as a
            // CAM_EXCUTE "RESET" message carrying Root.
            if (initCameraData == null)
            {
                ManagerCenter.Dispatch(MessageType.CAMERA, "CAM_EXCUTE", new MessageData<object, object>("RESET", Root));
                return;
            }
            cameraController.SetCameraData(initCameraData);
        }
        /// <summary>
        /// 卸载资源
        /// </summary>
        public override void Unload()
        {
            base.Unload();
            messager.RemoveListener(AnatomyMessageType.RESET.ToString(), Reset);
        }
        /// <summary>
        /// 冻结
        /// Shower已经存在的一种状态
        /// </summary>
        public override void Freeze()
        {
            base.Freeze();
            // UnFreeze does not undo the OnReset call on the command manager.
            messager.RemoveListener(AnatomyMessageType.RESET.ToString(), Reset);
            anatomyOperation.cmdMgr.OnReset();
        }
        /// <summary>
        /// 解冻
        /// </summary>
        public override void UnFreeze()
        {
            base.UnFreeze();
            messager.AddListener(AnatomyMessageType.RESET.ToString(), Reset);
        }
    }
}
