using SELBETO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Theory]
        [InlineData("AnatomyPCGameInstall", "AnatomyPCScene")]
        public void BootRegistersTheInstallServicesAndOpensTheScene(string install, string scene)
        {
            using (var session = new PlayerSession(install, scene))
            {
                session.Input("frames 60");
                Assert.NotNull(SimpleContext.Get<IResLoad>());
                Assert.NotNull(SimpleContext.Get<IMessenger>());
                Assert.NotNull(SimpleContext.Get<IProgressBar>());
                Assert.NotNull(SimpleContext.Get<ISceneController>());
                Assert.NotNull(Host.FindByPath("UIManager"));
            }
        }
    }
}
