/*
 * Mobile install step. After the base resource setup, it adds a ReceiveMsg component if none
 * exists, registers the VR/AR manager and the mobile message service, and sets the Android status
 * bar flag.
 */
using UnityEngine;
using SELBETO;

namespace SELBETO.Anatomy {
	public class AnatomyMobielGameInstall:AnatomyGameInstall {

		private int senceNum = 1;
		
		protected override void InstallResLoad (){
			base.InstallResLoad ();
			AddReceiveMobileMsg ();
			SimpleContext.Regist<IVRARSetup> (new VRARMgr ());
            SimpleContext.Regist<ISendMsgMobile> (new UnityMobileMsgControll());
            SendMobileMsg.SetAndroidStatusBar ((1 << 11));
		}
		private void AddReceiveMobileMsg () {

			if (GetComponent<ReceiveMsg> () == null) {
				gameObject.AddComponent<ReceiveMsg>();
			}
		
		}

	}
}
