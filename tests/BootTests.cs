/*
 * Boots each install with its scene in a player session, runs 60 frames, then requires a log free
 * of [Error] lines, the resource loader, progress bar and scene controller registered in
 * SimpleContext, and a NormalRoot layer under the cloned UI canvas.
 */
using SELBETO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Theory]
        [InlineData("GameInstall", "AtatomyShower")]
        [InlineData("AnatomyPCGameInstall", "AnatomyPCScene")]
        [InlineData("AnatomyMobielGameInstall", "AnatomyMobielScene0")]
        [InlineData("ModelAssetToolGameInstall", "ModelAssetToolScene")]
        [InlineData("ModelToolEditorGameInstall", "AnatomyModelToolsScene")]
        public void BootRegistersTheInstallServicesAndOpensTheScene(string install, string scene)
        {
            using (var session = new PlayerSession(install, scene))
            {
                session.Input("frames 60");
                Assert.DoesNotContain("[Error]", session.Log);
                Assert.NotNull(SimpleContext.Get<IResLoad>());
                Assert.NotNull(SimpleContext.Get<IProgressBar>());
                Assert.NotNull(SimpleContext.Get<ISceneController>());
                Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/NormalRoot"));
            }
        }
    }
}
