/*
 * AR session contract: init, image targets from a model path and card info, start, camera
 * background and tracker toggles, camera choice, stop and quit.
 */
namespace SELBETO
{
    public interface IARSetup
    {

        void ARinit();

		void InitImageTargets(string modelPath,ARCardInfo aRCardInfo);

        void ARStart();

        void SetARCameraBackGround(bool open);

        void SetARTracker(bool tracker);

        void SetARCamera(int index);

        void ARStop();
        void Quit();
    }

}
