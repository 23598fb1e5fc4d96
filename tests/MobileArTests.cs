// Mobile host player and AR jobs: a hand-made book (3dmodel.xml, model folders, target images) in a temp folder
// that stands as StreamingAssets, the host's messages as `send` lines, found targets reported to the tracker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Ionic.Zip;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MobileArTests : IDisposable
    {
        /// <summary>
        /// Path prefix of the AR target image tool window, put in front of each control that the
        /// tool test clicks or types into.
        /// </summary>
        private const string Tool = "Canvas/ARTargetImageToolWindow/";
        private readonly string book = Path.Combine(Path.GetTempPath(), "mobile-ar-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the variable's
        /// value before the constructor points it at the book; Dispose restores it.
        /// </summary>
        private readonly string streamingAssets = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS");

        public MobileArTests()
        {
            // Statics are cleared at the start as well as in Dispose, so state left by an earlier
            // test cannot leak in.
            ResetStatics();
            // Heart (1 MB) and lung (3 MB) get full model folders marked IsInit; brain only gets a
            // target image, so it counts as not downloaded.
            Model("heart", "心脏", 1, true);
            Model("lung", "肺", 3, true);
            Directory.CreateDirectory(Path.Combine(book, "images"));
            foreach (string name in new[] { "heart", "lung", "brain" })
            {
                Jpg(Path.Combine(book, "images", name + ".jpg"));
            }
            // Heart sits in a catalog, lung in a catalog nested inside it, brain at the top level,
            // and bone has is-ar 0, so bone is expected in no AR list.
            File.WriteAllText(Path.Combine(book, "3dmodel.xml"),
                "<book><catalog><name>第一章</name>" + Entry("1", "心脏", "heart") + "<catalog>" + Entry("1", "肺", "lung")
                + "</catalog></catalog>" + Entry("1", "脑", "brain") + Entry("0", "骨", "bone") + "</book>");
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS", book);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS", streamingAssets);
            ResetStatics();
            Directory.Delete(book, true);
        }

        [Fact]
        public void ShowModelSwitchesToVrLoadsTheFolderAndExitCallsTheHostsUnityQuit()
        {
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                // The send line delivers a ShowModel message to GameRoot with the heart folder as
                // its argument, as the mobile host would.
                session.Input("frames 1", "send GameRoot ShowModel " + Path.Combine(book, "heart"), "frames 60");
                Assert.Contains("unity 场景初始化完成", session.Log);
                Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/SystemToolBar(Clone)"));
                Assert.NotNull(Host.FindByPath("Root/heart_part(Clone)"));

                session.Input("click UIManager/UICanvas(Clone)/NormalRoot/AnatomyInfoPanel/Button_Exit");
                Assert.Contains("[Android] currentActivity.UnityQuit()", session.Log);
            }
        }

        [Fact]
        public void ShowArBuildsTheTargetsAndAFoundTargetLoadsItsModelWithTheOffsetAndScaleOfArConfig()
        {
            // Offset (0.1, 0.2, -0.3), yaw 90° and uniform scale 0.25; the checks below read back
            // the scale, the world y and the yaw.
            File.WriteAllText(Path.Combine(book, "heart", "ARConfig.dat"), "{\"transform\":{\"localPosition\":"
                + "{\"x\":0.1,\"y\":0.2,\"z\":-0.3},\"localEulerAngles\":{\"x\":0,\"y\":90,\"z\":0},\"scale\":0.25}}");
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                session.Input("frames 1", "send GameRoot ShowAR", "frames 60");
                Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/ARSystemToolBar(Clone)"));

                // Reports the heart target image as found by the tracker; the model is looked up
                // 30 frames later.
                session.Input("send ImageTracker ReportFound heart", "frames 30");
                Transform model = Host.FindByPath("Root/heart_part(Clone)").transform;
                Assert.Equal(0.25f, model.localScale.x, 3);
                Assert.Equal(0.2f, model.position.y, 3);
                Assert.Equal(90f, model.eulerAngles.y, 2);

                // The toolbar's AR/3D switch goes to the 3D view.
                session.Input("click UIManager/UICanvas(Clone)/ARSystemToolBar(Clone)/Button_AR");
                Assert.Contains("VR 开始", session.Log);
            }
        }

        [Fact]
        public void AFoundTargetWhoseModelIsNotDownloadedShowsTheMessageBox()
        {
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                // Brain has an AR entry and a target image but no model folder, so finding its
                // target shows the message box instead of a model.
                session.Input("frames 1", "send GameRoot ShowAR", "frames 60", "send ImageTracker ReportFound brain", "frames 5");
                GameObject box = Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/MessageBoxWinow");
                Assert.True(box.activeInHierarchy);
                Assert.Contains("脑模型未下载", box.transform.Find("WarnnigText").GetComponent<Text>().text);
            }
        }

        /// <summary>
        /// Heart is 1 MB and always IsInit, so it loads in every case; lung is 3 MB, so it loads
        /// only when marked IsInit and the limit is 10 rather than 2.
        /// </summary>
        [Theory]
        [InlineData("2", true, false)]
        [InlineData("10", true, true)]
        [InlineData("10", false, false)]
        public void ArPreloadsTheModelsMarkedIsInitWithinTheSizeLimit(string limitMb, bool lungIsInit, bool lungLoaded)
        {
            Model("lung", "肺", 3, lungIsInit);
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                // SetLoadSize is sent before ShowAR so the limit is already set when the preload
                // runs.
                session.Input("send GameRoot SetLoadSize " + limitMb, "send GameRoot ShowAR", "frames 60");
                Assert.Contains("加载:" + book + "/heart", session.Log);
                Assert.Equal(lungLoaded, session.Log.Contains("加载:" + book + "/lung"));
            }
        }

        [Fact]
        public void AModelOverTheSizeLimitDoesNotUseUpTheBudgetOfTheModelsAfterIt()
        {
            // Brain gets a 1 MB folder too. With a 2 MB limit, heart takes 1 MB and leaves 1;
            // lung's 3 MB is skipped without being charged; brain's 1 MB still fits. Had lung been
            // charged, brain would not load.
            Model("brain", "脑", 1, true);
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                session.Input("send GameRoot SetLoadSize 2", "send GameRoot ShowAR", "frames 90");
                Assert.Contains("加载:" + book + "/heart", session.Log);
                Assert.DoesNotContain("加载:" + book + "/lung", session.Log);
                Assert.Contains("加载:" + book + "/brain", session.Log);
            }
        }

        [Fact]
        public void AnArModelWithAnEmptyTargetImagesElementIsSkippedAndTheRestOfTheBookIsRead()
        {
            // Bone is an AR model between heart and lung whose targetImages element holds no
            // image.
            File.WriteAllText(Path.Combine(book, "3dmodel.xml"), "<book>" + Entry("1", "心脏", "heart")
                + "<model is-ar=\"1\"><name>骨</name><path>bone.zip</path><targetImages/></model>" + Entry("1", "肺", "lung") + "</book>");
            SimpleContext.Regist<ISendMsgMobile>(new UnityMobileMsgControll());
            Assert.Equal(new[] { book + "/heart", book + "/lung" }, ARBookXML.GetModelList());
            Assert.Equal(new[] { "heart", "lung" }, ARBookXML.ARCardInfoList.ConvertAll(c => c.imageName));
        }

        [Fact]
        public void TheBookXmlGivesTheArModelsOfNestedCatalogsAndSortsOutTheOnesNotDownloaded()
        {
            SimpleContext.Regist<ISendMsgMobile>(new UnityMobileMsgControll());
            List<string> downloaded = ARBookXML.GetModelList();
            Assert.Equal(new[] { book + "/heart", book + "/lung" }, downloaded);
            // Only AR entries whose folder is missing go here, which is brain; bone is not AR, so
            // it appears in no list.
            Assert.Equal(new[] { book + "/brain" }, ARBookXML.nonModelPathList);
            Assert.Equal(new[] { "heart", "lung", "brain" }, ARBookXML.ARCardInfoList.ConvertAll(c => c.imageName));
            // The image path is the book folder plus the <image> text, and card order follows
            // document order through the nested catalogs, so index 1 is lung.
            Assert.Equal(book + "/images/lung.jpg", ARBookXML.ARCardInfoList[1].imagePath);
            Assert.Equal("肺", ARBookXML.ARCardInfoList[1].modelName);
        }

        [Fact]
        public void TheArTargetImageToolFitsTheModelAndSavesArConfigAndTheTargetImage()
        {
            string lung = Path.Combine(book, "lung");
            // Removing lung.jpg lets the final check prove that the tool writes the target image
            // itself.
            File.Delete(Path.Combine(lung, "lung.jpg"));
            using (var session = new PlayerSession("AnatomyGameInstall", "ARConfigScene"))
            {
                // Each choose line sets the path the next file dialog returns, so it precedes the
                // click that opens that dialog.
                session.Input("frames 30", "choose " + lung + "/manifest.dat", "click " + Tool + "Button_load", "frames 30",
                    "choose " + book + "/images/lung.jpg", "click " + Tool + "Button_target", "frames 3",
                    "click " + Tool + "Button_auto",
                    "type " + Tool + "Panel_editor/Panel_scale/InputField_scale 2",
                    "type " + Tool + "Panel_editor/Panel_postion/InputField_X 0.5",
                    "click " + Tool + "Button_save");
            }
            ARCardInfo saved = JsonUtility.FromJson<ARCardInfo>(File.ReadAllText(Path.Combine(lung, "ARConfig.dat")));
            Assert.Equal("lung", saved.imageName);
            Assert.Equal(2f, saved.transform.scale, 3);
            Assert.Equal(0.5f, saved.transform.localPosition.x, 3);
            // No step types a rotation, so the 180° yaw comes from the tool's own steps.
            Assert.Equal(180f, saved.transform.localEulerAngles.y, 2);
            // LoadImage succeeds only if the saved file decodes as an image.
            Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(Path.Combine(lung, "lung.jpg"))));
        }

        [Fact]
        public void ArConfigSavedByTheToolIsReadBackAndAnExistingImageIsKept()
        {
            string heart = Path.Combine(book, "heart");
            var model = new GameObject("model").transform;
            model.localPosition = new Vector3(0.1f, -0.2f, 0.3f);
            model.localEulerAngles = new Vector3(10f, 20f, 30f);
            model.localScale = Vector3.one * 0.75f;
            var info = new ARTargetImageInfoMgr();
            info.SaveARConfigInfo(heart, "heart.jpg", "heart", "Heart", model);
            // The bytes of the existing heart.jpg are taken after the save; SaveTexture with a
            // blank 4×4 texture must leave them unchanged, as the last assertion checks.
            byte[] image = File.ReadAllBytes(Path.Combine(heart, "heart.jpg"));
            info.SaveTexture(new Texture2D(4, 4));

            ARTransfrom read = JsonUtility.FromJson<ARCardInfo>(File.ReadAllText(Path.Combine(heart, "ARConfig.dat"))).transform;
            Assert.Equal(0.75f, read.scale, 4);
            // The position is compared exactly, while scale and yaw are compared to 4 and 3
            // decimal places.
            Assert.Equal(new[] { 0.1f, -0.2f, 0.3f }, new[] { read.localPosition.x, read.localPosition.y, read.localPosition.z });
            Assert.Equal(20f, read.localEulerAngles.y, 3);
            Assert.Equal(image, File.ReadAllBytes(Path.Combine(heart, "heart.jpg")));
        }

        [Fact]
        public void ArConfigKeepsAChineseModelName()
        {
            var model = new GameObject("model").transform;
            new ARTargetImageInfoMgr().SaveARConfigInfo(Path.Combine(book, "heart"), "heart.jpg", "heart", "心脏", model);
            // The Chinese name must survive the JSON write and read unchanged.
            Assert.Equal("心脏", JsonUtility.FromJson<ARCardInfo>(File.ReadAllText(Path.Combine(book, "heart", "ARConfig.dat"))).modelName);
        }

        /// <summary>
        /// Each case invokes one ISendMsgMobile method by reflection and expects the Android call
        /// it forwards to appear in the log.
        /// </summary>
        [Theory]
        [InlineData("HotSpotVideo", "currentActivity.HotSpotVideo(v.mp4, 说明)")]
        [InlineData("HotSpotAudio", "currentActivity.HotSpotAudio(v.mp4)")]
        [InlineData("HotSpotImage", "currentActivity.HotSpotImage(v.mp4, 说明)")]
        [InlineData("HotLink", "currentActivity.HotLink(v.mp4)")]
        [InlineData("NotFoundModelContent", "currentActivity.NotFoundModelContent(v.mp4)")]
        [InlineData("GetCommonPath", "currentActivity.GetCommonPath()")]
        [InlineData("BookModelXML", "currentActivity.BookModelXML()")]
        public void HostMessagesReachTheAndroidHostWithTheirArguments(string method, string call)
        {
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                // Checked before any message is sent, so the window flag call is logged when the
                // session starts.
                Assert.Contains("[Android] getWindow.setFlags(2048, 2048)", session.Log);
                var host = SimpleContext.Get<ISendMsgMobile>();
                MethodInfo m = typeof(ISendMsgMobile).GetMethod(method);
                object[] args = new object[] { "v.mp4", "说明" };
                // Passes the first N of the two arguments, N being the method's parameter count:
                // two for HotSpotVideo, one for HotLink, none for GetCommonPath.
                m.Invoke(host, args.AsSpan(0, m.GetParameters().Length).ToArray());
                Assert.Contains("[Android] " + call, session.Log);
            }
        }

        private void Model(string name, string nameCN, int sizeMb, bool isInit)
        {
            string folder = Path.Combine(book, name);
            Directory.CreateDirectory(folder);
            // IsInit is written as a JSON literal and FileSize in bytes, sizeMb times 1048576, so
            // lung's 3 MB becomes 3145728.
            File.WriteAllText(Path.Combine(folder, "Config.dat"), "{\"ModelIdentifier\":\"" + name + "\",\"BundlePath\":\"" + name
                + "\",\"NameCN\":\"" + nameCN + "\",\"Type\":\"ANATOMY\",\"IsInit\":" + (isInit ? "true" : "false") + "}");
            File.WriteAllText(Path.Combine(folder, "manifest.dat"), "{\"bundleInfos\":[{\"Name\":\"" + name + "\",\"FileSize\":"
                + sizeMb * 1048576 + ",\"Filename\":\"" + name + ".bundle\",\"Assets\":[\"" + name + "/ModelAssets\"]}]}");
            // The bundle is a zip holding ModelAssets.json with one part id, the name plus
            // "_part", which is what the player shows as Root/<name>_part(Clone).
            using (var zip = new ZipFile())
            {
                zip.AddEntry("ModelAssets.json", "{\"ModelAssets\":[{\"Id\":\"" + name + "_part\"}]}");
                zip.Save(Path.Combine(folder, name + ".bundle"));
            }
            Jpg(Path.Combine(folder, name + ".jpg"));
        }

        /// <summary>
        /// For Entry("1", "心脏", "heart") this yields a model with is-ar="1", path heart.zip and one
        /// target image, images/heart.jpg.
        /// </summary>
        private static string Entry(string isAr, string name, string folder)
        {
            return "<model is-ar=\"" + isAr + "\"><name>" + name + "</name><path>" + folder + ".zip</path>"
                + "<targetImages><image>images/" + folder + ".jpg</image></targetImages></model>";
        }

        private static void Jpg(string path)
        {
            File.WriteAllBytes(path, new Texture2D(16, 12).EncodeToJPG());
        }

        /// <summary>
        /// Clears statics that outlive a test instance: the two ReceiveMsg callbacks, initSize back
        /// to 160, the current bundle path, any queued file choice, the SimpleContext
        /// registrations, the host and the player session.
        /// </summary>
        private static void ResetStatics()
        {
            ReceiveMsg.SenceFinish = null;
            ReceiveMsg.StartARAction = null;
            ReceiveMsg.initSize = 160f;
            ARAnatomyManager.currentBundlePath = null;
            FileDialogHost.PendingChoice = null;
            SimpleContext.Clear();
            Host.Reset();
            PlayerSession.StartFresh();
        }
    }
}
