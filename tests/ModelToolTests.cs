// The model-info editor and publishing jobs, run from the player on a model folder made by hand in a temp folder.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public sealed class ModelToolTests : IDisposable
    {
        /// <summary>
        /// Paths under the cloned UI canvas: Top for the editor top bar, Normal and Popup for the
        /// two layers, Rows for the part list rows, where in these tests [1] selects Atrium and [2]
        /// Ventricle.
        /// </summary>
        private const string Top = "UIManager/UICanvas(Clone)/FixedRoot/ModelInfoEditorTopBar/";
        private const string Normal = "UIManager/UICanvas(Clone)/NormalRoot/";
        private const string Popup = "UIManager/UICanvas(Clone)/PopupRoot/";
        private const string Rows = Normal + "ModelInfoEditorModelListPanel/ModelListPanel/Viewport/Content/Item(Clone)";

        private readonly string root = Path.Combine(Path.GetTempPath(), "modeltool-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The heart folder under StandaloneWindows64, with forward slashes, as MakeModel returns
        /// it.
        /// </summary>
        private readonly string pc;

        public ModelToolTests()
        {
            // The root/<platform>/heart layout is what publishing uses to find the Android and iOS
            // siblings of this folder.
            pc = MakeModel(Path.Combine(root, "StandaloneWindows64", "heart"));
            // Persistent data and the temp cache are redirected inside root, so deleting root in
            // Dispose removes them as well.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(root, "persistent"));
            Environment.SetEnvironmentVariable("UNITY_TEMP_CACHE", Path.Combine(root, "cache"));
            PlayerSession.StartFresh();
            // Clears any file choice queued by an earlier test.
            FileDialogHost.PendingChoice = null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
            Environment.SetEnvironmentVariable("UNITY_TEMP_CACHE", null);
            Directory.Delete(root, true);
        }

        /// <summary>A model folder as a user makes it: Config.dat, manifest.dat and the bundle (a zip of ModelAssets and two parts).</summary>
        private static string MakeModel(string dir)
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Config.dat"), "{\"ModelIdentifier\":\"heart\",\"BundlePath\":\"heart\",\"NameCN\":\"心脏\",\"NameEN\":\"Heart\",\"Type\":\"ANATOMY\",\"Resume\":\"r\"}");
            File.WriteAllText(Path.Combine(dir, "manifest.dat"), "{\"bundleInfos\":[{\"Name\":\"heart\",\"Filename\":\"heart.bundle\",\"Assets\":[\"heart/ModelAssets\",\"heart/Atrium\",\"heart/Ventricle\"]}]}");
            // The two prefab entries are empty; ModelAssets.json names them as the parts and sets
            // the bundle path and InitDis 10.
            using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "heart.bundle"), ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(zip.CreateEntry("ModelAssets.json").Open()))
                    w.Write("{\"BundlePath\":\"heart\",\"ModelAssets\":[{\"Id\":\"Atrium\"},{\"Id\":\"Ventricle\"}],\"InitDis\":10}");
                zip.CreateEntry("Atrium.prefab");
                zip.CreateEntry("Ventricle.prefab");
            }
            // Backslashes become '/', matching the form in which the tool reports paths such as
            // LoadModelPath.
            return dir.Replace("\\", "/");
        }

        private PlayerSession Loaded(string install = "ModelToolEditorGameInstall", string scene = "AnatomyModelToolsScene")
        {
            // Waits 30 frames, queues the manifest for the file dialog, presses the load toggle
            // and waits 30 more; the session is returned so callers can chain further input.
            return new PlayerSession(install, scene).Input("frames 30", "choose " + pc + "/manifest.dat", "click " + Top + "Toggle_载入模型", "frames 30");
        }

        private static System.Collections.Generic.List<string> Entries(string zip)
        {
            // Yields full entry names such as heart/Config.dat, so checks also see the folder each
            // file sits in.
            using (ZipArchive archive = ZipFile.OpenRead(zip))
                return archive.Entries.Select(e => e.FullName).ToList();
        }

        /// <summary>
        /// Looked up through the binder on every access rather than cached.
        /// </summary>
        private static ModelToolViewModel Tool { get { return ViewModelBinder.Get<ModelToolViewModel>(); } }

        [Fact]
        public void LoadFolderBuildsThePartsAndRemembersTheFolder()
        {
            using (Loaded())
            {
                Assert.NotNull(Host.FindByPath("Root/Atrium(Clone)"));
                Assert.NotNull(Host.FindByPath("Root/Ventricle(Clone)"));
                Assert.Equal(pc, ViewModelBinder.Get<AnatomyViewModel>().LoadModelPath);
                // ZipPath keeps the folder that contains the model, here root/StandaloneWindows64.
                Assert.Equal(Path.GetDirectoryName(pc), PlayerPrefs.GetString("ZipPath"));
            }
        }

        [Fact]
        public void PartListRowSelectsAndToolBarHidesAndUndoes()
        {
            using (var s = Loaded())
            {
                s.Input("click " + Rows + "[1]", "click " + Normal + "ModelInfoEditorToolBar/Button_隐藏选择", "frames 10");
                // Hiding shows as a zero local scale; undo restores scale one.
                Assert.Equal(Vector3.zero, Host.FindByPath("Root/Atrium(Clone)").transform.localScale);
                s.Input("click " + Normal + "ModelInfoEditorToolBar/Button_后退", "frames 10");
                Assert.Equal(Vector3.one, Host.FindByPath("Root/Atrium(Clone)").transform.localScale);
            }
        }

        [Fact]
        public void RelationAndHotpointEditsAreSavedAndReadBack()
        {
            using (var s = Loaded())
            {
                string editor = Popup + "ModelToolInfoEditorWindow/";
                // Selects Ventricle, adds a resume info with both names, links it as info_1, then
                // places and styles a hotpoint on Atrium before saving.
                s.Input("click " + Rows + "[2]", "click " + Normal + "ModelInfoEditorModelInspector/Button_addResumInfo",
                    "click " + Normal + "ModelResumeInfoListPanel/Button_add",
                    "type " + editor + "InputField_nameCN 心室", "type " + editor + "InputField_nameEN Ventricle",
                    "click " + editor + "Button_confirm",
                    "click " + Normal + "ModelResumeInfoListPanel/ListPanel/Viewport/Content/info_1/Button_select",
                    // annotation mode: ctrl + click on the part under the pointer adds a hotpoint; it is made a hotspot of style 2
                    "click " + Normal + "ModelInfoEditorModelListPanel/Toggle_标注编辑",
                    "pointer Root/Atrium(Clone) 0.5 1 0", "mouseclick LeftControl",
                    "click " + Normal + "ModelInfoEditorModelListPanel/HotPointListPanel/Viewport/Content/Item(Clone)",
                    "toggle " + Normal + "ModelInfoEditorModelInspector/HotPointType/Toggle_热点 on",
                    "dropdown " + Normal + "ModelInfoEditorModelInspector/HotPointStylePanel/Dropdown 2",
                    "click " + Top + "Toggle_保存");
                Assert.StartsWith("hp_", Host.FindByPath("Root/Atrium(Clone)").transform.GetChild(0).name);
            }
            // Saving writes three tables into the model folder; the hotpoint keeps the pointer's
            // 0.5, 1, 0 formatted to three decimals, with an upward forward vector.
            Assert.Contains("\"ResumeId\":\"info_1\"", File.ReadAllText(pc + "/table_ModelRealtaionInfo.dat"));
            Assert.Contains("\"NameEN\":\"Ventricle\",\"Type\":\"WORD\"", File.ReadAllText(pc + "/table_ModelExtensionInfo.dat"));
            Assert.Contains("\"Position\":\"0.500,1.000,0.000\",\"Forward\":\"0.000,1.000,0.000\",\"Style\":\"2\",\"Type\":\"HT\"", File.ReadAllText(pc + "/table_HotPointInfo.dat"));
            // A second load of the same folder reads the tables back: the relation is keyed by the
            // instance name Ventricle(Clone) and exactly one hotpoint exists.
            using (Loaded())
            {
                Assert.Equal("info_1", Tool.ModelRealtaionInfoDictionary["Ventricle(Clone)"].ResumeId);
                Assert.Equal("HT", Assert.Single(Tool.dicHotpointInfo).Value.Type);
            }
        }

        [Fact]
        public void ConfigAndThumbnailAreWrittenIntoTheFolder()
        {
            string window = Popup + "ModelAssetConfigInfoEditorWindow/";
            // Edits the config window fields, confirms, then takes the thumbnail capture and waits
            // five frames.
            using (Loaded().Input("click " + Top + "Toggle_资源配置", "type " + window + "InputField_nameCN 心", "type " + window + "InputField_nameEN H",
                "type " + window + "InputField_content edited", "click " + window + "Button_confirm",
                "click " + Top + "Toggle_缩略图", "click " + Normal + "ModelToolEditorCapture/Button_截图", "frames 5"))
            {
            }
            BundleInfoData config = JsonUtility.FromJson<BundleInfoData>(File.ReadAllText(pc + "/Config.dat"));
            // BundlePath is not edited and keeps the heart written by MakeModel.
            Assert.Equal(new[] { "心", "H", "edited", "heart" }, new[] { config.NameCN, config.NameEN, config.Resume, config.BundlePath });
            Assert.True(File.Exists(pc + "/model/preview.png") && File.Exists(pc + "/model/small_preview.png"));
        }

        /// <summary>The tables that StreamingAssets/modelConfigItem.dat requires besides Config.dat and manifest.dat.</summary>
        private void SaveTables()
        {
            File.WriteAllText(pc + "/table_ModelRealtaionInfo.dat", "{\"InfoList\":[]}");
            File.WriteAllText(pc + "/table_HotPointInfo.dat", "{\"InfoList\":[]}");
        }

        private PlayerSession Publish()
        {
            // Gives the model Android and iOS siblings, so all three platform folders exist, but
            // the tables only in the pc folder.
            foreach (string platform in new[] { "Android", "iOS" })
                MakeModel(Path.Combine(root, platform, "heart"));
            SaveTables();
            return Loaded().Input("click " + Top + "Toggle_发布资源", "click " + Popup + "PlarformZipWindow/Button_save", "frames 5");
        }

        [Fact]
        public void PublishZipsEachPlatformAndCopiesTheTablesToTheSiblings()
        {
            using (Publish())
            {
            }
            // All three zips are written next to the pc folder and each carries the hotpoint
            // table, though SaveTables wrote it only to the pc folder.
            foreach (string suffix in new[] { "_pc.zip", "_android.zip", "_ios.zip" })
                Assert.Contains("heart/table_HotPointInfo.dat", Entries(pc + suffix));
            Assert.True(File.Exists(root + "/iOS/heart/table_ModelRealtaionInfo.dat"));
        }

        [Fact]
        public void WithoutAnAndroidFolderTheIosArchiveIsStillBuilt()
        {
            // Only the iOS sibling exists; the message box raised during publishing is confirmed,
            // and the pc and iOS archives are still built.
            MakeModel(Path.Combine(root, "iOS", "heart"));
            SaveTables();
            using (Loaded().Input("click " + Top + "Toggle_发布资源", "click " + Popup + "PlarformZipWindow/Button_save",
                "click " + Popup + "MessageBoxWinow/Button-确定", "frames 5"))
            {
            }
            Assert.Contains("heart/Config.dat", Entries(pc + "_pc.zip"));
            Assert.Contains("heart/table_HotPointInfo.dat", Entries(pc + "_ios.zip"));
        }

        [Fact]
        public void AnExistingZipIsOverwrittenOnlyAfterConfirmation()
        {
            // A stale pc zip already exists, so publishing stops at the overwrite question and
            // leaves "old" in place until Button_ok is clicked.
            Directory.CreateDirectory(root + "/StandaloneWindows64");
            File.WriteAllText(pc + "_pc.zip", "old");
            using (var s = Publish())
            {
                Assert.True(Host.FindByPath(Popup + "AskDeletWindow").activeSelf);
                Assert.Equal("old", File.ReadAllText(pc + "_pc.zip"));
                s.Input("click " + Popup + "AskDeletWindow/Button_ok", "frames 5");
            }
            Assert.Contains("heart/Config.dat", Entries(pc + "_pc.zip"));
        }

        [Theory]
        [InlineData("Button_select_pc", "StandaloneWindows64")]
        [InlineData("Button_select_android", "Android")]
        [InlineData("Button_select_ios", "iOS")]
        public void ChoosingAnyPlatformFolderDerivesTheOtherTwo(string button, string platform)
        {
            // Both siblings exist, so whichever platform folder is chosen, the other two can be
            // derived from it.
            foreach (string p in new[] { "Android", "iOS" })
                MakeModel(Path.Combine(root, p, "heart"));
            string window = Popup + "PlarformZipWindow/";
            using (new PlayerSession("ModelToolEditorGameInstall", "AnatomyModelToolsScene")
                .Input("frames 30", "click " + Top + "Toggle_发布资源", "choose " + root + "/" + platform + "/heart/manifest.dat", "click " + window + button))
            {
                foreach (string list in new[] { "pc:StandaloneWindows64", "android:Android", "ios:iOS" })
                {
                    string[] pair = list.Split(':');
                    Transform rows = Host.FindByPath(window + "Scroll View_list_" + pair[0] + "/Viewport/Content").transform;
                    // Each list's last row is named with the folder path derived for that
                    // platform.
                    Assert.Equal(root.Replace("\\", "/") + "/" + pair[1] + "/heart", rows.GetChild(rows.childCount - 1).name);
                }
            }
        }

        [Fact]
        public void MissingRequiredFilesAreListedAndNothingIsZipped()
        {
            // Without SaveTables both tables are missing; the window lists them in lower case,
            // each with the -文件 suffix and its own newline.
            using (var s = Loaded().Input("click " + Top + "Toggle_发布资源", "click " + Popup + "PlarformZipWindow/Button_save",
                "click " + Popup + "MessageBoxWinow/Button-确定", "frames 3"))
            {
                Assert.Equal("table_modelrealtaioninfo.dat-文件\ntable_hotpointinfo.dat-文件\n",
                    Host.FindByPath(Popup + "ConfigFileNameWindow/InputField").GetComponent<InputField>().text);
            }
            // Nothing is archived while required tables are missing.
            Assert.False(File.Exists(pc + "_pc.zip"));
        }

        [Fact]
        public void MergeZipPutsTheChildFoldersUnderChild()
        {
            // A child model inside the heart folder; the merged archive at pc + ".zip" keeps it
            // under heart/child.
            MakeModel(pc + "/child/heartchild1");
            SaveTables();
            // show opens ViewZipModelWindow by name.
            using (Loaded().Input("show ViewZipModelWindow", "click " + Popup + "ViewZipModelWindow/Button_save", "frames 3"))
            {
            }
            Assert.Contains("heart/child/heartchild1/Config.dat", Entries(pc + ".zip"));
        }

        [Fact]
        public void OpenZipUnpacksIntoTheCacheAndLoadsTheModel()
        {
            string zip = root + "/heart_pc.zip";
            // includeBaseDirectory true puts every entry under heart/, the layout a published
            // archive has.
            ZipFile.CreateFromDirectory(pc, zip, CompressionLevel.Fastest, true);
            using (var s = new PlayerSession("ModelAssetToolGameInstall", "ModelAssetToolScene").Input("frames 30",
                "show ModelInfoEditorSelectLoadFilePanel", "choose " + zip,
                "click " + Popup + "ModelInfoEditorSelectLoadFilePanel/Button_loadZip",
                "click " + Popup + "ReadZipAssetWindow/Button_load", "frames 20"))
            {
                // The log reports the bundle at 100, and the model is loaded from the unpacked
                // heart folder in the temporary cache.
                Assert.Contains("heart/heart.bundle : 100", s.Log);
                Assert.Equal(Application.temporaryCachePath.Replace("\\", "/") + "/heart", ViewModelBinder.Get<AnatomyViewModel>().LoadModelPath);
                Assert.NotNull(Host.FindByPath("Root/Ventricle(Clone)"));
            }
        }

        [Fact]
        public void XorToolWritesTheChosenFolderIntoEncry()
        {
            Directory.CreateDirectory(root + "/media");
            File.WriteAllBytes(root + "/media/a.mp3", new byte[] { 0x41, 0x42 });
            // place adds the ModelAssetEncry component to GameRoot, choose queues the mp3, and gui
            // presses its IMGUI button labelled 音频.
            using (new PlayerSession("ModelAssetToolGameInstall", "ModelAssetToolScene")
                .Input("frames 3", "place ModelAssetEncry GameRoot", "choose " + root + "/media/a.mp3", "gui 音频", "frames 10"))
            {
            }
            // The expected key is a single byte, the XOR of every UTF-8 byte of the key string,
            // and each file byte is XORed with it; the output lands in a sibling folder named
            // media_encry under the same file name.
            byte key = 0;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes("YOUR_ASSET_KEY")) key ^= b;
            Assert.Equal(new byte[] { (byte)(0x41 ^ key), (byte)(0x42 ^ key) }, File.ReadAllBytes(root + "/media_encry/a.mp3"));
        }
    }
}
