/*
 * Registers the login model and the Unity mobile message controller in SimpleContext after the
 * base resources are installed.
 */
using SELBETO.Anatomy;
using UnityEngine;

namespace SELBETO
{
    public class AnatomyPCGameInstall : AnatomyGameInstall
    {
        protected override void InstallResLoad()
        {
            base.InstallResLoad();
            SimpleContext.Regist<ILongonModel>(new LogonModel());
            SimpleContext.Regist<ISendMsgMobile>(new UnityMobileMsgControll());
        }
    }
}
