/*
 * Starts and stops the VR mode, and quits.
 */
namespace SELBETO
{
    /// <summary>
    /// 三维（VR）模式启停接口
    /// </summary>
    public interface IVRSetup
    {
        void VRStart();

        void VRStop();

        void Quit();
    }
}
