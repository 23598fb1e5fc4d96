/*
 * Runs the anatomy viewer in its PC and mobile setups against the demo heart package and a
 * heartbeat animation package. It covers selection, hide, isolate, transparency, undo, reset,
 * focus, dragging apart, marks, hotspot menus, model links, scene exit and reload, login and
 * version refusals, shower type choice, tool windows, camera control and the animation panel. The
 * constructor writes player prefs into a per-instance temporary folder, points
 * UNITY_PERSISTENT_DATA at it and calls StartFresh. Dispose clears the variable, calls StartFresh
 * again and deletes the folder; xUnit creates a new instance for each test, so every test gets its
 * own folder. Tests that alter a package copy it into that folder first.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SELBETO;
using SELBETO.Anatomy;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The viewer jobs on the model package that ships in StreamingAssets/demo (author demo, model heart).
    /// RootPath and AuthorID come from PlayerPrefs in a temporary persistent folder.
    /// </summary>
    public class ViewerTests : IDisposable
    {
        /// <summary>
        /// The list holds one button per package; with only the heart package shown, the path
        /// without an index finds that button.
        /// </summary>
        private const string List = "UIManager/UICanvas(Clone)/ModelListPanel(Clone)/Scroll View/Viewport/Content/Button_item(Clone)";
        /// <summary>
        /// A GUID in the name gives each test instance a folder of its own, which also holds any
        /// package copies.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Guid.NewGuid().ToString("N"));

        public ViewerTests()
        {
            Directory.CreateDirectory(prefs);
            // RootPath uses forward slashes and ends with a slash, so package paths can be
            // appended to it directly; AuthorID demo matches the demo folder name.
            File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"),
                "{\"SELBETO.RootPath\": \"" + Application.streamingAssetsPath.Replace("\\", "/") + "/\", \"SELBETO.AuthorID\": \"demo\"}");
            // The variable is set before StartFresh runs, so the sessions opened in the test see
            // this folder.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", prefs);
            PlayerSession.StartFresh();
        }

        public void Dispose()
        {
            // Order of teardown: clear the variable, reset with StartFresh, then delete the folder
            // recursively, including copied packages.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
            PlayerSession.StartFresh();
            Directory.Delete(prefs, true);
        }

        /// <summary>Opens the model list and clicks the heart button: AnatomyScene loads the package.</summary>
        private static PlayerSession OpenHeart()
        {
            var session = new PlayerSession("AnatomyPCGameInstall", "AnatomyExamineScene");
            // 30 frames for the model list to appear, then the click, then 60 frames for the
            // package to load.
            session.Input("frames 30", "click " + List, "frames 60");
            return session;
        }

        private const string Info = "UIManager/UICanvas(Clone)/NormalRoot/AnatomyInfoPanel/";
        private const string Buttons = "UIManager/UICanvas(Clone)/NormalRoot/AnatomyModelButton/";

        private static GameObject Part(string name)
        {
            // Parts are instantiated under Root with the "(Clone)" suffix, and FindByPath returns
            // null for a part that is missing.
            return Host.FindByPath("Root/" + name + "(Clone)");
        }

        /// <summary>The mobile player (the Android host) with the heart package: its rule shows the undo, drag and multi-select tools for ANATOMY.</summary>
        private static PlayerSession OpenHeartMobile()
        {
            var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0");
            // One frame first, then the absolute heart folder is sent to GameRoot, then 60 frames
            // for loading.
            session.Input("frames 1", "send GameRoot ShowModel " + Path.Combine(Application.streamingAssetsPath, "demo", "heart"), "frames 60");
            return session;
        }

        /// <summary>A mouse click on a part: the host reports the part under the pointer, the ray caster hits its collider.</summary>
        private static void ClickPart(PlayerSession session, string name)
        {
            // The pointer is set on the part before the click, so the click lands on that part.
            session.Input("pointer Root/" + name + "(Clone)", "mouseclick");
        }

        [Fact]
        public void ClickSelectsOnePartAndTheInfoPanelShowsItsResume()
        {
            using (var session = OpenHeart())
            {
                ClickPart(session, "Atrium");
                AnatomyViewModel vm = ViewModelBinder.Get<AnatomyViewModel>();
                // Selecting a part sets the view model's ModelInfo to that part's entry, which
                // carries an English name and a resume.
                Assert.Equal("Atrium", vm.ModelInfo.Value.NameEN);
                Assert.Equal("The atrium receives blood.", vm.ModelInfo.Value.Resume);
                Assert.Contains("Atrium", Host.FindByPath(Info + "NameCN").GetComponent<UnityEngine.UI.Text>().text);
                ClickPart(session, "Ventricle");
                // Without multi-select, a second click replaces the selection rather than adding
                // to it, and the new part is highlighted.
                Assert.Single(vm.CurrentSelectedAnatomyModelViews.Value);
                Assert.Equal("Ventricle(Clone)", vm.CurrentSelectedAnatomyModelViews.Value[0].ID);
                Assert.True(((AnatomyModelView)vm.CurrentSelectedAnatomyModelViews.Value[0]).HightlightState);
            }
        }

        [Fact]
        public void MultiSelectToggleKeepsEarlierParts()
        {
            using (var session = OpenHeartMobile())
            {
                // The multi-select toggle is expected to be visible in the mobile player.
                Assert.True(Host.FindByPath(Buttons + "Toggle_多选").activeInHierarchy);
                session.Input("toggle " + Buttons + "Toggle_多选 on");
                ClickPart(session, "Atrium");
                ClickPart(session, "Ventricle");
                AnatomyViewModel vm = ViewModelBinder.Get<AnatomyViewModel>();
                // With multi-select on, both parts stay selected and the first one keeps its
                // highlight.
                Assert.Equal(2, vm.CurrentSelectedCount.Value);
                Assert.True(((AnatomyModelView)vm.CurrentSelectedAnatomyModelViews.Value[0]).HightlightState);
                // Clicking an already selected part in multi-select deselects it, leaving only the
                // ventricle.
                ClickPart(session, "Atrium");
                Assert.Equal("Ventricle(Clone)", Assert.Single(vm.CurrentSelectedAnatomyModelViews.Value).ID);
                session.Input("toggle " + Buttons + "Toggle_多选 off");
                // Once multi-select is off, one click again replaces the whole selection.
                ClickPart(session, "Atrium");
                Assert.Equal("Atrium(Clone)", Assert.Single(vm.CurrentSelectedAnatomyModelViews.Value).ID);
            }
        }

        [Fact]
        public void HideSelectionThenUndoShowsThePartAgain()
        {
            using (var session = OpenHeartMobile())
            {
                ClickPart(session, "Atrium");
                session.Input("click " + Info + "Button_隐藏选择");
                // Hiding sets the part's local scale to zero instead of deactivating it;
                // unselected parts keep scale one.
                Assert.Equal(Vector3.zero, Part("Atrium").transform.localScale);
                Assert.Equal(Vector3.one, Part("Ventricle").transform.localScale);
                // Undo restores the hidden part's scale to one.
                session.Input("click " + Buttons + "Button_撤销");
                Assert.Equal(Vector3.one, Part("Atrium").transform.localScale);
            }
        }

        [Fact]
        public void IsolateHidesEveryOtherPart()
        {
            using (var session = OpenHeart())
            {
                ClickPart(session, "Atrium");
                session.Input("click " + Info + "Button_孤立选择");
                Assert.Equal(Vector3.one, Part("Atrium").transform.localScale);
                // Isolation scales every unselected part to zero and leaves the selected one at
                // scale one.
                Assert.Equal(Vector3.zero, Part("Ventricle").transform.localScale);
                ClickPart(session, "Ventricle");
                // A click on a part that was isolated away leaves the selection empty.
                Assert.Empty(ViewModelBinder.Get<AnatomyViewModel>().CurrentSelectedAnatomyModelViews.Value);
            }
        }

        [Fact]
        public void TransparentSelectionAndOthersSwapInTheXrayMaterial()
        {
            using (var session = OpenHeart())
            {
                ClickPart(session, "Atrium");
                session.Input("click " + Info + "Button_透明其他");
                // Assert.Same compares references: unselected parts receive the one shared
                // XrayMat, while the selected part keeps its own material.
                Assert.Same(AnatomyModelView.XrayMat, Part("Ventricle").GetComponent<Renderer>().sharedMaterial);
                Assert.NotSame(AnatomyModelView.XrayMat, Part("Atrium").GetComponent<Renderer>().sharedMaterial);
                ClickPart(session, "Atrium");
                session.Input("click " + Info + "Button_透明选择");
                // After "transparent selection", the selected part is the one that gets XrayMat.
                Assert.Same(AnatomyModelView.XrayMat, Part("Atrium").GetComponent<Renderer>().sharedMaterial);
                ClickPart(session, "Atrium");
                // Once the selected part is transparent, another click on it leaves nothing
                // selected.
                Assert.Empty(ViewModelBinder.Get<AnatomyViewModel>().CurrentSelectedAnatomyModelViews.Value);
            }
        }

        [Fact]
        public void InvertSelectsTheOtherParts()
        {
            using (var session = OpenHeart())
            {
                ClickPart(session, "Atrium");
                session.Input("click " + Info + "Button_反选其他");
                AnatomyViewModel vm = ViewModelBinder.Get<AnatomyViewModel>();
                // Inverting with the atrium selected gives a selection of exactly the one other
                // part.
                Assert.Equal("Ventricle(Clone)", Assert.Single(vm.CurrentSelectedAnatomyModelViews.Value).ID);
            }
        }

        [Fact]
        public void ResetShowsEveryPartAndEmptiesTheUndoList()
        {
            using (var session = OpenHeart())
            {
                ClickPart(session, "Atrium");
                session.Input("click " + Info + "Button_孤立选择");
                session.Input("click " + Buttons + "Button_重置");
                // Reset shows again the part that isolation had scaled to zero.
                Assert.Equal(Vector3.one, Part("Ventricle").transform.localScale);
                // After reset the command count reads -1; the test treats this as the empty undo
                // list.
                Assert.Equal(-1, ViewModelBinder.Get<AnatomyViewModel>().CmdStackCount.Value);
            }
        }

        [Fact]
        public void FocusMovesTheCameraPivotToTheSelectedPart()
        {
            using (var session = OpenHeart())
            {
                // The part is moved before it is selected, so focus has to follow the part's
                // current position, x = 3.
                Part("Ventricle").transform.position = new Vector3(3, 0, 0);
                ClickPart(session, "Ventricle");
                session.Input("click " + Buttons + "Button_居中", "frames 60");
                // After 60 frames the camera's parent, the pivot, is expected at x = 3 within two
                // decimal places.
                Assert.Equal(3f, Camera.main.transform.parent.position.x, 2);
            }
        }

        [Fact]
        public void DragApartMovesAPartAndUndoPutsItBack()
        {
            using (var session = OpenHeartMobile())
            {
                // The drag-apart toggle has to be on before a drag moves a part.
                session.Input("toggle " + Buttons + "Toggle_拆解 on");
                Vector3 start = Part("Atrium").transform.position;
                // Drag command with screen coordinate arguments; the test only needs the part's
                // position to change.
                session.Input("drag Root/Atrium(Clone) 400 300 200 0");
                Assert.NotEqual(start, Part("Atrium").transform.position);
                session.Input("click " + Buttons + "Button_撤销");
                // Undo puts the part back at exactly its starting position.
                Assert.Equal(start, Part("Atrium").transform.position);
            }
        }

        [Fact]
        public void MarkToggleShowsTheMarksAndAClickOnAMarkShowsItsPartsResume()
        {
            using (var session = OpenHeart())
            {
                const string marks = "toggle UIManager/UICanvas(Clone)/NormalRoot/AnatomyToolBar/Toggle_标识 ";
                // Marks sit under a "New Game Object" child of each part and are inactive until
                // the mark toggle is turned on.
                GameObject mark = Host.FindByPath("Root/Atrium(Clone)/New Game Object/hp_1");
                Assert.False(mark.activeInHierarchy);
                session.Input(marks + "on");
                Assert.True(mark.activeInHierarchy);
                // The ventricle's mark stays inactive even with marks on, unlike the atrium's.
                Assert.False(Host.FindByPath("Root/Ventricle(Clone)/New Game Object/hp_2").activeInHierarchy);
                session.Input("pointer Root/Atrium(Clone)/New Game Object/hp_1", "mouseclick");
                // Clicking a mark shows its part's resume, the same text a click on the atrium
                // shows.
                Assert.Equal("The atrium receives blood.", ViewModelBinder.Get<AnatomyViewModel>().ModelInfo.Value.Resume);
                session.Input(marks + "off");
                Assert.False(mark.activeInHierarchy);
            }
        }

        [Fact]
        public void HotspotMenuSendsMediaLeavesToTheHostAndLoadsAModelLeaf()
        {
            using (var session = OpenHeartMobile())
            {
                const string cells = "UIManager/UICanvas(Clone)/PopupRoot/MobileTreeMenuPanel/Scroll View/Content/Cell ";
                // The hotspot toggle opens the mobile tree menu; the test then clicks Cell 0 to
                // start the walk through the cells.
                session.Input("toggle UIManager/UICanvas(Clone)/NormalRoot/AnatomyToolBar/Toggle_热点 on", "click " + cells + "0");
                // Clicking cells 1 to 5 in order reaches the audio, video, image, link and model
                // leaves; 60 frames give the model leaf time to load.
                session.Input("click " + cells + "1", "click " + cells + "2", "click " + cells + "3",
                    "click " + cells + "4", "click " + cells + "5", "frames 60");
                // Media leaves are handed to the host activity; each call is logged with an
                // "[Android]" prefix. The audio path is the absolute package folder joined with
                // the leaf's relative path.
                Assert.Contains("[Android] currentActivity.HotSpotAudio(" + Path.Combine(Application.streamingAssetsPath, "demo", "heart", "media/heart.mp3") + ")", session.Log);
                Assert.Contains("[Android] currentActivity.HotSpotVideo(", session.Log);
                Assert.Contains("[Android] currentActivity.HotSpotImage(", session.Log);
                Assert.Contains("[Android] currentActivity.HotLink(http://127.0.0.1/heart)", session.Log);
                // The model leaf loads the Valves model in place of the heart.
                Assert.Equal("Valves", AnatomyManager.Instance.CurrentModelControl.ModelInfomation.NameEN);
            }
        }

        [Fact]
        public void LinkOpensTheChildModelOnTopAndBackReturnsToTheParent()
        {
            using (var session = OpenHeart())
            {
                Transform links = Host.FindByPath(Info + "LinkList").transform;
                // The heart has two links, and the second toggle opens the Valves model.
                Assert.Equal(2, links.childCount);
                GameObject heartRoot = Part("Atrium").transform.parent.gameObject;
                session.Input("toggle " + Info + "LinkList/Toggle_link(Clone)[2] on", "frames 30");
                // The child model is pushed on top, so the model stack holds 2 while the parent's
                // root is deactivated, not destroyed.
                Assert.Equal(2, ViewModelBinder.Get<AnatomyViewModel>().ModelStackCount.Value);
                Assert.Equal("Valves", AnatomyManager.Instance.CurrentModelControl.ModelInfomation.NameEN);
                Assert.False(heartRoot.activeSelf);
                // Back pops the child model and reactivates the same parent root object.
                session.Input("click " + Info + "Button_back", "frames 5");
                Assert.True(heartRoot.activeSelf);
                Assert.Equal("Heart", AnatomyManager.Instance.CurrentModelControl.ModelInfomation.NameEN);
                // The parent's mark points come back once, not once more for each time its model info is set.
                Assert.Single(Part("Atrium").transform.Cast<Transform>(), t => t.name == "New Game Object");
            }
        }

        [Fact]
        public void ExitLoadsTheCachedModelListAndReloadRunsTheSceneAgain()
        {
            using (var session = OpenHeart())
            {
                // The list object is captured before exit so it can be compared by reference after
                // the reload.
                GameObject list = Host.FindByPath("UIManager/UICanvas(Clone)/ModelListPanel(Clone)");
                session.Input("click " + Info + "Button_Exit", "frames 30");
                Assert.True(list.activeSelf);
                // Exit removes the loaded model's Root and shows the cached list again.
                Assert.Null(Host.FindByPath("Root"));
                // Split returns one more piece than there are matches: two "open scene" lines give
                // 3 pieces, and one more open gives 4. Comparing lengths therefore counts exactly
                // one new open.
                int opened = session.Log.Split("打开场景：AnatomyExamineScene").Length;
                ManagerCenter.Dispatch(AreaCode.SCENE, "SCENE_RELOAD", null);
                session.Input("frames 30");
                Assert.Equal(opened + 1, session.Log.Split("打开场景：AnatomyExamineScene").Length);
                // The scene must be unloaded before it is opened again, so the last unload line
                // comes before the last open line.
                Assert.True(session.Log.LastIndexOf("卸载场景：AnatomyExamineScene") < session.Log.LastIndexOf("打开场景：AnatomyExamineScene"));
                // Reload keeps the same list object rather than building a new one.
                Assert.Same(list, Host.FindByPath("UIManager/UICanvas(Clone)/ModelListPanel(Clone)"));
            }
        }

        [Theory]
        [InlineData("ExamineLoginScene")]
        [InlineData("OfflineLoginScene")]
        public void AuthorLoginRefusesWithoutTheKey(string scene)
        {
            using (var session = new PlayerSession("AnatomyPCGameInstall", scene))
            {
                // Types the author name into the login panel and submits it. The check is logged,
                // and the anatomy scene is never opened.
                session.Input("frames 30", "type UIManager/UICanvas(Clone)/LoginPanel(Clone) demo",
                    "click UIManager/UICanvas(Clone)/LoginPanel(Clone)", "frames 30");
                Assert.Contains("ExamineLoginScene.Check", session.Log);
                Assert.DoesNotContain("AnatomyExamineScene", session.Log);
            }
        }

        [Fact]
        public void VersionCheckRefusesWithoutTheVersionFile()
        {
            using (var session = new PlayerSession("AnatomyPCGameInstall", "CheckVisionScene"))
            {
                session.Input("frames 30");
                Assert.Contains("版本文件不存在！", session.Log);
                // Without the version file the version check stops the flow before the login
                // scene.
                Assert.DoesNotContain("ExamineLoginScene", session.Log);
            }
        }

        [Theory]
        [InlineData("ANATOMY", typeof(AnatomyModelShower))]
        [InlineData("SINGLE", typeof(SingleModelShower))]
        [InlineData("SINGLE_ANATOMY", typeof(SingleModelAnatomyShower))]
        [InlineData("OVERALLVIEW", typeof(ModelShowerBase))]
        public void ConfigTypePicksTheShower(string type, Type shower)
        {
            // Each type gets its own copy of the heart package under the prefs folder, and Dispose
            // deletes it.
            string folder = Path.Combine(prefs, "heart" + type);
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "demo", "heart")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            string config = Path.Combine(folder, "Config.dat");
            // Only the quoted value "ANATOMY" is replaced, so the same letters elsewhere in the
            // config stay as they are.
            File.WriteAllText(config, File.ReadAllText(config).Replace("\"ANATOMY\"", "\"" + type + "\""));
            using (var session = OpenHeart())
            {
                // The copy is loaded over the already open heart, with forward slashes in the
                // path.
                AnatomyManager.Instance.Load(folder.Replace("\\", "/"));
                session.Input("frames 30");
                // GetType compares the exact type, so OVERALLVIEW must produce ModelShowerBase
                // itself, not a subclass.
                Assert.Equal(shower, AnatomyManager.Instance.CurrentModelControl.GetType());
                // The shower's modelType is expected to print as the type text written into the
                // config.
                Assert.Equal(type, AnatomyManager.Instance.CurrentModelControl.modelType.ToString());
            }
        }

        [Fact]
        public void SystemToolBarHidesTheUiAndShowsItAgain()
        {
            using (var session = OpenHeart())
            {
                const string hide = "toggle UIManager/UICanvas(Clone)/SystemToolBar(Clone)/Toggle_界面 ";
                session.Input(hide + "on");
                // TrimEnd drops the trailing slash of Info so the panel object itself is found.
                Assert.False(Host.FindByPath(Info.TrimEnd('/')).activeSelf);
                session.Input(hide + "off");
                Assert.True(Host.FindByPath(Info.TrimEnd('/')).activeSelf);
            }
        }

        [Fact]
        public void SettingsWindowSetsTheBackgroundColour()
        {
            using (var session = OpenHeart())
            {
                session.Input("click " + Info + "ToolPanel/Button_设置", "frames 5");
                GameObject bg2 = Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/SystemSetWindow/Toggle_Bg2");
                // The toggle's graphic colour is set before the toggle is switched on. The camera
                // background then equals that red, so the colour comes from the toggle's graphic.
                bg2.GetComponent<UnityEngine.UI.Toggle>().targetGraphic.color = Color.red;
                session.Input("toggle UIManager/UICanvas(Clone)/PopupRoot/SystemSetWindow/Toggle_Bg2 on");
                Assert.Equal(Color.red, Camera.main.backgroundColor);
            }
        }

        [Fact]
        public void HelpWindowOpensTheHelpVideo()
        {
            // Set before the session opens, so the help window has a video path; Clear in finally
            // resets the static even if an assertion fails.
            UIGlobeVariable.HelpVideoPath = "help.mp4";
            try
            {
                using (var session = OpenHeart())
                {
                    session.Input("click " + Info + "ToolPanel/Button_Help", "frames 5",
                        "click UIManager/UICanvas(Clone)/PopupRoot/HelpWindow/Button_引导视频", "frames 5");
                    Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/VideoPlayerWindow"));
                }
            }
            finally
            {
                UIGlobeVariable.Clear();
            }
        }

        [Fact]
        public void PenOpensTheNoteWindowAndClosingItShowsThePenAgain()
        {
            using (var session = OpenHeart())
            {
                const string pen = "UIManager/UICanvas(Clone)/SystemToolBar(Clone)/Button_画笔";
                session.Input("click " + pen, "frames 5");
                Assert.True(Host.FindByPath("UIManager/UICanvas(Clone)/NormalRoot/NoteControlWindow").activeSelf);
                // While the note window is open, the pen button itself is hidden.
                Assert.False(Host.FindByPath(pen).activeSelf);
                session.Input("click UIManager/UICanvas(Clone)/NormalRoot/NoteControlWindow/Button_关闭", "frames 5");
                Assert.True(Host.FindByPath(pen).activeSelf);
            }
        }

        [Fact]
        public void TopBarCloseQuitsTheApplication()
        {
            using (var session = new PlayerSession("AnatomyPCGameInstall", "AnatomyExamineScene"))
            {
                session.Input("frames 30", "click UIManager/UICanvas(Clone)/FixedRoot/AnatomyTopBar/Button_Close");
                // The host records the quit request in QuitRequested, which is what the test
                // checks.
                Assert.True(Host.QuitRequested);
            }
        }

        [Fact]
        public void ModelListShowsOneButtonPerEntryAndOpensTheModel()
        {
            using (var session = new PlayerSession("AnatomyPCGameInstall", "AnatomyExamineScene"))
            {
                session.Input("frames 30");
                GameObject button = Host.FindByPath(List);
                // The button shows the package name and a loaded icon sprite.
                Assert.Equal("Heart", button.GetComponentInChildren<UnityEngine.UI.Text>().text);
                Assert.NotNull(button.transform.Find("icon").GetComponent<UnityEngine.UI.Image>().sprite);
                session.Input("click " + List, "frames 60");
                // Opening a model unloads the list scene and hides the list panel.
                Assert.Contains("卸载场景：AnatomyExamineScene", session.Log);
                Assert.False(Host.FindByPath("UIManager/UICanvas(Clone)/ModelListPanel(Clone)").activeSelf);
            }
        }

        private const string Popup = "UIManager/UICanvas(Clone)/PopupRoot/";
        /// <summary>
        /// In an animation package the mobile tree menu cells list the clips.
        /// </summary>
        private const string Clips = Popup + "MobileTreeMenuPanel/Scroll View/Content/";

        /// <summary>The mobile player with an ANIMATION package; the tool bar's animation toggle opens the play panel.</summary>
        private static PlayerSession OpenAnimation(string folder)
        {
            var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0");
            // The animation toggle is switched on only after the package has loaded; two frames
            // let the play panel come up.
            session.Input("frames 1", "send GameRoot ShowModel " + folder, "frames 60",
                "toggle UIManager/UICanvas(Clone)/NormalRoot/AnatomyToolBar/Toggle_动画 on", "frames 2");
            return session;
        }

        [Fact]
        public void AnimationPanelPlaysAClipFromTheListPausesSeeksAndPlaysToTheEnd()
        {
            const string panel = Popup + "AnimationPlayPanel/";
            using (var session = OpenAnimation(Path.Combine(Application.streamingAssetsPath, "demo", "heartbeat")))
            {
                AnimationViewModel vm = ViewModelBinder.Get<AnimationViewModel>();
                GameObject heartPanel = Host.FindByPath("UIManager/UICanvas(Clone)/NormalRoot/AnimationHeartPlayPanel");
                // The heartbeat package also shows the heart play panel beside the popup panel.
                Assert.True(heartPanel.activeSelf);
                session.Input("click " + Clips + "Cell 0", "frames 15");
                Assert.True(vm.IsAnimationPlay.Value);
                // Seek is a fraction of the clip. After 15 frames of play it is expected at 0.25.
                Assert.Equal(0.25f, vm.AnimSeekValue.Value, 3);
                session.Input("click " + panel + "Button_Pause", "frames 10", "slide " + panel + "Slider 0.75");
                Assert.False(vm.IsAnimationPlay.Value);
                Animation anim = Host.FindByPath("Root/Atrium(Clone)").GetComponent<Animation>();
                // Sliding to 0.75 sets Beat's time to 1.5 seconds, so 0.75 × clip length = 1.5
                // gives a 2-second clip. The heart panel's slider mirrors the same 0.75.
                Assert.Equal(1.5f, anim["Beat"].time, 3);
                Assert.Equal(0.75f, heartPanel.transform.Find("Slider").GetComponent<UnityEngine.UI.Slider>().value);
                session.Input("click " + panel + "Button_Play", "frames 5");
                // Play resumes from the slider position, so seek moves past 0.75.
                Assert.True(vm.AnimSeekValue.Value > 0.75f);
                session.Input("frames 15");
                // Another 15 frames reach the end of the clip, and playing stops on its own.
                Assert.False(vm.IsAnimationPlay.Value);
                session.Input("click " + Clips + "Cell 1", "frames 5");
                Assert.True(vm.IsAnimationPlay.Value);
                // Choosing the second row plays Contract; its time is 0.2 after five frames.
                Assert.Equal(0.2f, anim["Contract"].time, 3);
            }
        }

        /// <summary>A copy of demo/heartbeat whose table_Animation is changed by edit.</summary>
        private string Heartbeat(string name, Action<AnimationListInfo> edit)
        {
            string folder = Path.Combine(prefs, name);
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "demo", "heartbeat")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            // JsonUtility rebuilds the table as AnimationListInfo, so only the fields that type
            // declares survive the rewrite below.
            var table = JsonUtility.FromJson<AnimationListInfo>(File.ReadAllText(Path.Combine(folder, "table_Animation.dat")));
            edit(table);
            File.WriteAllText(Path.Combine(folder, "table_Animation.dat"), JsonUtility.ToJson(table));
            return folder;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void OneClipPlaysAtOnceAndSeveralWaitForTheClipList(int clips)
        {
            // RemoveRange keeps the first `clips` rows. With N rows and clips = 1 it removes N - 1
            // rows from index 1. The table must hold at least two rows, or RemoveRange throws.
            string folder = Heartbeat("heartbeat" + clips, table => table.InfoList.RemoveRange(clips, table.InfoList.Count - clips));
            using (var session = OpenAnimation(folder))
            {
                // With a single clip, playback starts at once and the close button shows; with
                // several, nothing plays and the list gets a Cell 0.
                Assert.Equal(clips == 1, ViewModelBinder.Get<AnimationViewModel>().IsAnimationPlay.Value);
                Assert.Equal(clips == 1, Host.FindByPath(Popup + "AnimationPlayPanel/Button_close").activeSelf);
                Assert.Equal(clips == 1, Host.FindByPath(Clips + "Cell 0") == null);
            }
        }

        [Fact]
        public void TheSliderSeeksTheClipBeforeAnyClipWasPlayed()
        {
            using (var session = OpenAnimation(Path.Combine(Application.streamingAssetsPath, "demo", "heartbeat")))
            {
                // Seeking works before any clip was chosen: 0.75 again sets Beat to 1.5 seconds.
                session.Input("slide " + Popup + "AnimationPlayPanel/Slider 0.75");
                Animation anim = Host.FindByPath("Root/Atrium(Clone)").GetComponent<Animation>();
                Assert.Equal(1.5f, anim["Beat"].time, 3);
            }
        }

        [Fact]
        public void ARowNamingAMissingClipPlaysNothing()
        {
            // Row 1 is renamed to "Relax" so it names a clip the package lacks.
            using (var session = OpenAnimation(Heartbeat("heartbeat-missing", table => table.InfoList[1].Id = "Relax")))
            {
                session.Input("click " + Clips + "Cell 1", "frames 5");
                AnimationViewModel vm = ViewModelBinder.Get<AnimationViewModel>();
                Assert.False(vm.IsAnimationPlay.Value);
                // After the failed play, the seek value is still a real number, not NaN.
                Assert.False(float.IsNaN(vm.AnimSeekValue.Value));
            }
        }

        [Fact]
        public void HeldDragsTurnAndPanTheCameraAndTheWheelBringsItCloser()
        {
            using (var session = OpenHeart())
            {
                Transform camera = Camera.main.transform, pivot = camera.parent;
                // The camera-to-pivot distance is recorded first so rotation and zoom can be told
                // apart.
                float distance = Vector3.Distance(camera.position, pivot.position);
                // A left-button hold turns the camera around the pivot: its yaw changes while the
                // distance stays the same to two decimal places.
                session.Input("hold left 400 300 200 0", "frames 30");
                Assert.NotEqual(0f, camera.eulerAngles.y);
                Assert.Equal(distance, Vector3.Distance(camera.position, pivot.position), 2);
                Vector3 centre = pivot.position;
                // A right-button hold moves the pivot itself.
                session.Input("hold right 400 300 200 0", "frames 30");
                Assert.NotEqual(centre, pivot.position);
                // A positive wheel step brings the camera closer to the pivot.
                session.Input("wheel 0.5", "frames 30");
                Assert.True(Vector3.Distance(camera.position, pivot.position) < distance);
            }
        }

        [Fact]
        public void ATwoFingerDragPansWithoutAZoomHandler()
        {
            using (var session = OpenHeart())
            {
                ITouchEvent touch = SimpleContext.Get<ITouchEvent>();
                float panned = 0f;
                // The scale handler is set to null and the move handler only sums the absolute x
                // movement, so a right-button hold must pan without calling a zoom handler.
                touch.OnScaleAction = null;
                touch.OnMoveAction = (x, y) => panned += Mathf.Abs(x);
                session.Input("hold right 400 300 200 0");
                Assert.True(panned > 0f);
            }
        }

        [Fact]
        public void AFolderWithoutAConfigLeavesTheShownModelWithItsTables()
        {
            string folder = Path.Combine(prefs, "noconfig");
            Directory.CreateDirectory(folder);
            // Only the table_*.dat files are copied, leaving no config in the folder.
            foreach (string table in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "demo", "heart"), "table_*.dat"))
            {
                File.Copy(table, Path.Combine(folder, Path.GetFileName(table)));
            }
            using (var session = OpenHeartMobile())
            {
                session.Input("send GameRoot ShowModel " + folder, "frames 60");
                // Loading the folder logs that bundle info is empty.
                Assert.Contains("[Error] BundleInfoData 为空！", session.Log);
                // The current shower still resolves Atrium(Clone) to R1, so the shown model and
                // its tables remain usable.
                Assert.Equal("R1", AnatomyManager.Instance.CurrentModelControl.ModelRealtaionInfoList.GetResumeID("Atrium(Clone)"));
            }
        }

        [Fact]
        public void ViewerLoadsThePackageWithItsPartsAndTables()
        {
            using (var session = OpenHeart())
            {
                Assert.NotNull(Host.FindByPath("Root/Atrium(Clone)"));
                Assert.NotNull(Host.FindByPath("Root/Ventricle(Clone)"));
                ModelShowerBase shower = AnatomyManager.Instance.CurrentModelControl;
                // The demo config picks AnatomyModelShower.
                Assert.IsType<AnatomyModelShower>(shower);
                // The relation table maps the part's clone name to its resume id.
                Assert.Equal("R1", shower.ModelRealtaionInfoList.GetResumeID("Atrium(Clone)"));
                Assert.Equal("Heart", ViewModelBinder.Get<AnatomyViewModel>().ModelInfo.Value.NameEN);
                Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/NormalRoot/AnatomyInfoPanel"));
            }
        }
    }
}
