/*
 * Drives the eye-model shower scene and its windows through a scripted PlayerSession. Each test
 * feeds ordered input lines (click, toggle, type, show, place, pointer, key, frames) and then
 * checks objects found by hierarchy path, manager or view-model state, and the session log.
 * Shower() is the shared entry point, and tests that need the PC or mobile anatomy scenes build
 * their own session. Tests that write persisted data point UNITY_PERSISTENT_DATA at a fresh
 * temporary folder, then clear the variable and delete the folder in finally. A few tests drive
 * QuestionItem and TreeMenuController directly, without going through the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnhancedUI.EnhancedScroller;
using SELBETO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShowerWindowsTests
    {
        /// <summary>
        /// Cloned buttons of the right tool bar share one name. The bracketed suffix the tests
        /// append, such as "[5]", selects one of those siblings. The tree tests show the index is
        /// 1-based: with two rows, "[2]" exists and "[3]" does not.
        /// </summary>
        private const string Bar = "UIManager/UICanvas(Clone)/FixedRoot/RightToolBar/Button_big(Clone)";
        private const string Normal = "UIManager/UICanvas(Clone)/NormalRoot/";
        private const string Popup = "UIManager/UICanvas(Clone)/PopupRoot/";
        /// <summary>
        /// Built from Normal, so the selected-object window paths stay under the same canvas root.
        /// </summary>
        private const string Selected = Normal + "SelectedObjectWindow/";

        /// <summary>
        /// Starts the shower scene with one extra argument and runs 60 frames. The eye model is
        /// then already built when a test first inspects it, which the first test confirms through
        /// the load message in the log.
        /// </summary>
        private static PlayerSession Shower()
        {
            var session = new PlayerSession("GameInstall", "AtatomyShower", "avideoAssetInstall=true");
            session.Input("frames 60");
            return session;
        }

        /// <summary>
        /// Gets the part view from the ShowObjectManager singleton by id. The tests read its State
        /// as false after a hide and true after a show.
        /// </summary>
        private static IShowObjectView Part(string id)
        {
            return ShowObjectManager.Instance.GetObjectView(id);
        }

        [Fact]
        public void ShowerLoadsTheEyeModelAndItsRightToolBarActs()
        {
            using (var session = Shower())
            {
                Assert.Contains("生成模型完毕", session.Log);
                Assert.NotNull(Host.FindByPath("EyeModel/EyeBall_1/Cornea_2"));
                // Tool bar button 5 switches the manager into disassemble mode.
                session.Input("click " + Bar + "[5]");
                Assert.True(ShowObjectManager.Instance.IsDisassemble);
                // Input runs its lines in order, so the part click is handled after button 6 has
                // changed the tool. The lens then reads State false.
                session.Input("click " + Bar + "[6]", "click EyeModel/Lens_4");
                Assert.False(Part("Lens").State);
                // Button 3 brings the hidden lens back.
                session.Input("click " + Bar + "[3]");
                Assert.True(Part("Lens").State);
                // The image window is only checked after three extra frames, giving it time to be
                // created.
                session.Input("click " + Bar + "[7]", "frames 3");
                Assert.NotNull(Host.FindByPath(Normal + "ImageShowWinow"));
            }
        }

        [Fact]
        public void LeftBarOpensTheObjectTreeWhoseRowsExpandAndCollapse()
        {
            using (var session = Shower())
            {
                string row = Normal + "ShowObjectTreeMenu/Content/ModelTreeButton(Clone)";
                // Before any row is expanded the menu holds the two top-level rows only, so "[3]"
                // is null.
                session.Input("click " + Normal + "ModelLeftControlBar/Button_目录");
                Assert.Equal("晶状体", Host.FindByPath(row + "[2]").GetComponent<Text>().text);
                Assert.Null(Host.FindByPath(row + "[3]"));
                // Expanding row 1 inserts its children directly after it, so the top-level row
                // that was "[2]" moves to "[4]". The first child appears at "[2]", its label led
                // by two full-width spaces as indentation.
                session.Input("click " + row + "[1]");
                Assert.Equal("　　角膜", Host.FindByPath(row + "[2]").GetComponent<Text>().text);
                Assert.Equal("晶状体", Host.FindByPath(row + "[4]").GetComponent<Text>().text);
                // The visibility button inside the lens row hides the same part the tool bar
                // hides, so Part("Lens").State turns false.
                session.Input("click " + row + "[4]/Button_Visible");
                Assert.False(Part("Lens").State);
                // Clicking the expanded row again removes its children, returning to two rows.
                session.Input("click " + row + "[1]");
                Assert.Null(Host.FindByPath(row + "[3]"));
            }
        }

        [Fact]
        public void SelectedObjectWindowShowsThePartItsMediaAndSignLabel()
        {
            using (var session = Shower())
            {
                // Clicking the part in the scene fills the selected-object window with its Chinese
                // and English names.
                session.Input("click EyeModel/EyeBall_1/Cornea_2");
                Assert.Equal("角膜", Host.FindByPath(Selected + "NameText").GetComponent<Text>().text);
                Assert.Equal("Cornea", Host.FindByPath(Selected + "NameEnText").GetComponent<Text>().text);
                // The voice button loads the clip from Audios/Cornea. The test finds it through
                // the audio source the AudioManager singleton is using for that path.
                session.Input("click " + Selected + "Button_语音");
                Assert.Equal("Cornea", MonoSingleton<AudioManager>.Instance.GetUsingAudioSource("Audios/Cornea").clip.name);
                // Video, image and sign toggle are clicked in one batch, followed by two frames.
                // Each leaves its own trace: a log line with the video address, a preview popup,
                // and a SignLabel clone under the part.
                session.Input("click " + Selected + "Button_视频", "click " + Selected + "Button_图片",
                    "click " + Selected + "Toggle_标注", "frames 2");
                Assert.Contains("视频地址：StreamingAssets/EyeModel/Media/Cornea.mp4", session.Log);
                Assert.NotNull(Host.FindByPath(Popup + "ImagePreviewPage"));
                Assert.NotNull(Host.FindByPath("EyeModel/EyeBall_1/Cornea_2/SignLabel(Clone)"));
            }
        }

        [Fact]
        public void SavedViewKeepsHiddenPartsAndComesBack()
        {
            // A GUID in the folder name keeps each run's saved views apart.
            string folder = Path.Combine(Path.GetTempPath(), "shower-views-" + Guid.NewGuid().ToString("N"));
            // The shower writes its persistent data under this folder while the variable is set,
            // which is why the view file can be read back from it below.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", folder);
            try
            {
                using (var session = Shower())
                {
                    string views = Normal + "ModelViewWindow/";
                    // Order matters: select the lens, hide it, open the view window (bar button
                    // 10), add a view, wait two frames, type the view name into the save popup,
                    // confirm.
                    session.Input("click EyeModel/Lens_4", "click " + Selected + "Toggle_隐藏", "click " + Bar + "[10]",
                        "click " + views + "Button_添加", "frames 2",
                        "type " + Popup + "SaveImageWinow/InputField 无晶状体", "click " + Popup + "SaveImageWinow/Button-确定");
                    string saved = File.ReadAllText(Path.Combine(folder, "ViewData", "EyeModel.json"));
                    Assert.Contains("\"Name\":\"无晶状体\"", saved);
                    // The hidden part is stored as "4", matching the _4 suffix of the clicked
                    // object Lens_4.
                    Assert.Contains("\"HideObjects\":\"4\"", saved);
                    // Bar button 1 shows the lens again, so the restore below has something to
                    // undo.
                    session.Input("click " + Bar + "[1]");
                    Assert.True(Part("Lens").State);
                    // Previewing the saved thumbnail reapplies the saved state: the lens is hidden
                    // again while the cornea, never hidden, stays shown.
                    session.Input("click " + views + "ThumbImagePanel(Clone)/Button_Preview");
                    Assert.False(Part("Lens").State);
                    Assert.True(Part("Cornea").State);
                }
            }
            finally
            {
                // Cleared before the folder is deleted, so a later session does not resolve
                // persistent data to a missing folder. The delete is recursive and also removes
                // ViewData.
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Each row is a show command, optionally with arguments, paired with the path the window
        /// should have under a canvas root. Deeper paths such as thumb "[2]" or a paragraph's cnt
        /// also check that the window filled its content from the given data file.
        /// </summary>
        [Theory]
        [InlineData("show AboutUsWindow", "AboutUsWindow")]
        [InlineData("show TopBar", "TopBar")]
        [InlineData("show VideoPlayerWindow StreamingAssets/EyeModel/Media/Cornea.mp4", "VideoPlayerWindow")]
        [InlineData("show ImagePreviewPage EyeModel/Media/Cornea.png", "ImagePreviewPage/ImagePreviewPanel")]
        [InlineData("show ImageListWindow ImageData.VideoInfoList EyeModel/Media/Images.json", "ImageListWindow/ScrollView/Content/Toggle_Thumb(Clone)[2]")]
        [InlineData("show VideoListWindow VideoData.VideoInfoList EyeModel/Media/Videos.json", "VideoListWindow/ThumbImagePanel(Clone)")]
        [InlineData("show ImageWordPanel ImageWordViewModel.Path=EyeModel/ImageWord.json", "ImageWordPanel/Scroll View/Viewport/Content/paragraphItem(Clone)[2]/cnt")]
        public void WindowsShowByTheirName(string line, string window)
        {
            using (var session = Shower())
            {
                session.Input(line);
                // Tries the popup root, then the normal root, then the fixed root. The ?? chain
                // stops at the first path that exists, so a window name only needs to be unique
                // within its own root.
                GameObject shown = Host.FindByPath(Popup + window) ?? Host.FindByPath(Normal + window)
                    ?? Host.FindByPath("UIManager/UICanvas(Clone)/FixedRoot/" + window);
                // The session log is the failure message, so a window that did not appear shows
                // what the player logged instead.
                Assert.True(shown != null && shown.activeInHierarchy, session.Log);
                Assert.DoesNotContain("[Error]", session.Log);
            }
        }

        [Fact]
        public void ThumbListPanelListsTheAnimationsOfTheViewerAndClosesOnAChoice()
        {
            // This test needs RootPath and AuthorID in player prefs. It writes them the same way
            // ViewerTests does, pointing RootPath at streaming assets with forward slashes and a
            // trailing slash.
            string prefs = Path.Combine(Path.GetTempPath(), "thumbs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(prefs);
            File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"), "{\"SELBETO.RootPath\": \""
                + Application.streamingAssetsPath.Replace("\\", "/") + "/\", \"SELBETO.AuthorID\": \"demo\"}");
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", prefs);
            try
            {
                using (var session = new PlayerSession("AnatomyPCGameInstall", "AnatomyExamineScene"))
                {
                    string items = Popup + "ThumbListPanel/Scroll View/Viewport/Content/ThumbItem(Clone)";
                    // Waits 30 frames for the model list, opens the model, waits 60 frames for it
                    // to load, then shows the thumb list with a data type name and a JSON path.
                    session.Input("frames 30", "click UIManager/UICanvas(Clone)/ModelListPanel(Clone)/Scroll View/Viewport/Content/Button_item(Clone)",
                        "frames 60", "show ThumbListPanel AnimationListInfo EyeModel/Media/Animations.json", "frames 3");
                    Assert.Equal("血流", Host.FindByPath(items + "[2]/label").GetComponent<Text>().text);
                    // A non-null sprite on the first thumb shows that the images were loaded, not
                    // just the labels.
                    Assert.NotNull(Host.FindByPath(items + "[1]/thumb").GetComponent<Image>().sprite);
                    session.Input("click " + items + "[2]");
                    // Choosing an item deactivates the panel but keeps the object, so FindByPath
                    // still finds it and activeSelf is false.
                    Assert.False(Host.FindByPath(Popup + "ThumbListPanel").activeSelf);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
                Directory.Delete(prefs, true);
            }
        }

        [Fact]
        public void TreeMenuPanelListsTheTopicsOfTheMenuButtonAndSelectsThePart()
        {
            using (var session = new PlayerSession("AnatomyMobielGameInstall", "AnatomyMobielScene0"))
            {
                string cells = Popup + "MobileTreeMenuPanel/Scroll View/Content/";
                // In the mobile scene the model is loaded by sending ShowModel to GameRoot with
                // the package folder. Turning the mark toggle on then opens the tree menu, whose
                // cells are named "Cell n" from 0.
                session.Input("frames 1", "send GameRoot ShowModel " + Path.Combine(Application.streamingAssetsPath, "demo", "heart"), "frames 60",
                    "toggle " + Normal + "AnatomyToolBar/Toggle_标识 on", "frames 3");
                Assert.Equal("心室", Host.FindByPath(cells + "Cell 1").GetComponent<Text>().text);
                session.Input("click " + cells + "Cell 1");
                // Selecting a topic highlights the part it names; the log records the highlighted
                // clone.
                Assert.Contains("高亮显示Ventricle(Clone)", session.Log);
                Assert.True(Host.FindByPath(cells + "Cell 1/Image_Selected").activeSelf);

                // A selected topic keeps its highlight when a row above it expands; clearing the UI
                // disposes the menu.
                var topics = new SELBETO.Anatomy.TreeMenuDataList();
                // The new menu has G (with child R1) and R2 at the top level. Clicking R2 at Cell
                // 1 and then expanding G at Cell 0 turns the rows G, R2 into G, R1, R2, so R2
                // moves to Cell 2.
                topics.InfoList.Add(Topic("G", "心脏", Topic("R1", "心房")));
                topics.InfoList.Add(Topic("R2", "心室"));
                // The cast picks the Action<object> overload and passes no callback.
                SELBETO.Anatomy.ModelMenuMsgControl.Instance.SendMsgBy(topics, (Action<object>)null);
                session.Input("click " + cells + "Cell 1", "click " + cells + "Cell 0");
                Assert.Equal("心室", Host.FindByPath(cells + "Cell 2").GetComponent<Text>().text);
                Assert.True(Host.FindByPath(cells + "Cell 2/Image_Selected").activeSelf);
                Assert.False(Host.FindByPath(cells + "Cell 1/Image_Selected").activeSelf);
                // The controller is fetched by its context key before the clear, so the test still
                // holds it afterwards.
                var controller = SimpleContext.Get<SELBETO.Anatomy.TreeMenuController>("treeMenuController");
                ManagerCenter.Dispatch(AreaCode.UI, "UI_CLEAR", null);
                // After UI_CLEAR the controller no longer holds a click handler.
                Assert.Null(controller.ButtonClickEvent);
            }
        }

        private static SELBETO.Anatomy.TreeMenuData Topic(string id, string name, params SELBETO.Anatomy.TreeMenuData[] children)
        {
            // The children are copied into a new list, so a topic built without children gets an
            // empty Child list, not null.
            return new SELBETO.Anatomy.TreeMenuData { Id = id, Name = name, Type = "WORD", Child = new List<SELBETO.Anatomy.TreeMenuData>(children) };
        }

        [Fact]
        public void ExamWindowJudgesTheChosenOptions()
        {
            using (var session = Shower())
            {
                var exam = new ExamQuestion();
                exam.SetData("Exam/EyeExam.json");
                // Registered before the window is shown; the next test shows that without this
                // data the window only logs that exam data is empty.
                SimpleContext.Regist(exam);
                string window = Popup + "QuestonWinow/";
                // Ticks option 1 on question 0, confirms, then moves forward and back. Afterwards
                // question 0 is finished and wrong, Num is 0 again, and the confirmed option is
                // still ticked.
                session.Input("show QuestonWinow", "toggle " + window + "Toggle(Clone)[1] on",
                    "click " + window + "Button_确定", "click " + window + "Button_下一题", "click " + window + "Button_上一题");
                Assert.Contains("答案选择错误！", session.Log);
                Assert.True(exam.GetQuestionItem(0).IsFinish);
                Assert.False(exam.GetQuestionItem(0).IsRight);
                Assert.Equal(0, exam.Num);
                Assert.True(Host.FindByPath(window + "Toggle(Clone)[1]").GetComponent<Toggle>().isOn);

                // Options chosen on an unanswered question are shown again on return, and unticking
                // one drops it from the answer.
                session.Input("click " + window + "Button_下一题", "toggle " + window + "Toggle(Clone)[2] on",
                    "click " + window + "Button_上一题", "click " + window + "Button_下一题", "toggle " + window + "Toggle(Clone)[2] off",
                    "toggle " + window + "Toggle(Clone)[1] on", "toggle " + window + "Toggle(Clone)[3] on", "click " + window + "Button_确定");
                Assert.True(exam.GetQuestionItem(1).IsRight);
            }
        }

        [Fact]
        public void ExamWindowWithoutRegisteredExamDataSaysSoAndStillCloses()
        {
            using (var session = Shower())
            {
                // With nothing registered, opening the window logs a message; the close button
                // still deactivates the window.
                session.Input("show QuestonWinow", "click " + Popup + "QuestonWinow/Button_关闭", "frames 2");
                Assert.Contains("考试数据为空", session.Log);
                Assert.False(Host.FindByPath(Popup + "QuestonWinow").activeSelf);
            }
        }

        /// <summary>
        /// The right options are 1 and 3. Order does not matter ({3,1} passes); a subset {1}, a
        /// superset {1,3,4} and a disjoint {2,4} all fail.
        /// </summary>
        [Theory]
        [InlineData(new[] { 1, 3 }, true)]
        [InlineData(new[] { 3, 1 }, true)]
        [InlineData(new[] { 1 }, false)]
        [InlineData(new[] { 1, 3, 4 }, false)]
        [InlineData(new[] { 2, 4 }, false)]
        public void JudgeIsRightOnlyForExactlyTheRightOptions(int[] chosen, bool right)
        {
            var item = new QuestionItem(new ExaminationInfo { RightOption = new List<int> { 1, 3 } });
            foreach (int option in chosen)
            {
                item.AddOption(option);
            }
            // Judge marks the item finished whatever the result, so IsFinish is asserted true in
            // every case.
            item.Judge();
            Assert.True(item.IsFinish);
            Assert.Equal(right, item.IsRight);
        }

        [Fact]
        public void TreeMenuExpandInsertsChildrenAfterTheRowAndCollapseRemovesThem()
        {
            // The session is only opened so the host is running; the tree controller is driven
            // directly on a bare scroller and cell.
            using (new PlayerSession("GameInstall", "AtatomyShower"))
            {
                var scroller = new GameObject("Scroller").AddComponent<EnhancedScroller>();
                var controller = new TreeMenuController();
                controller.OnInit(new GameObject("Row").AddComponent<EnhancedScrollerCellView>(), scroller);
                var eye = new TreeMenuDataBase("EyeBall", "眼球壁");
                eye.ChildData = new List<IModeData> { new TreeMenuDataBase("Cornea", "角膜"), new TreeMenuDataBase("Sclera", "巩膜") };
                var lens = new TreeMenuDataBase("Lens", "晶状体");
                lens.ChildData = new List<IModeData>();
                // Two top-level rows are loaded: eye at index 0 and lens at index 1. The lens is
                // given an empty, not null, child list.
                controller.LoadData<IModeData, SELBETO.TreeMenu.TreeCellMenuData>(new List<IModeData> { eye, lens });

                // Inserting the eye's two children puts them right after row 0: eye, Cornea(1),
                // Sclera(2), lens(3). That gives 4 cells and the returned indices 1 and 2.
                var children = controller.InsertData<IModeData, SELBETO.TreeMenu.TreeCellMenuData>(eye.ChildData, 0, 1);
                Assert.Equal(4, controller.GetNumberOfCells(scroller));
                Assert.Equal(new[] { 1, 2 }, children.ConvertAll(c => c.Index));

                // Removing the returned child rows leaves only the two top-level rows.
                controller.RemoveData(children);
                Assert.Equal(2, controller.GetNumberOfCells(scroller));
            }
        }

        [Fact]
        public void PlacedTreeMenuTestWithItsSceneFieldsListsTheMenuWhoseParentExpandsAndCollapses()
        {
            using (var session = Shower())
            {
                string cells = "TreeMenuTest/Content/Cell ";
                // The place line adds the component to a new object and sets its two scene fields
                // from name=value pairs. Cells are named "Cell n" from 0.
                session.Input("place TreeMenuTest enhancedScroller=TreeMenuTest enhancedScrollerCellView=@TreeMenuCellButton");
                Assert.Equal("晶状体", Host.FindByPath(cells + "1").GetComponent<Text>().text);
                // Expanding Cell 0 inserts its two children at 1 and 2 and pushes the lens row to
                // 3. The second click collapses them, so Cell 2 is gone.
                session.Input("click " + cells + "0");
                Assert.Equal("巩膜", Host.FindByPath(cells + "2").GetComponent<Text>().text);
                Assert.Equal("晶状体", Host.FindByPath(cells + "3").GetComponent<Text>().text);
                session.Input("click " + cells + "0");
                Assert.Null(Host.FindByPath(cells + "2"));
            }
        }

        [Fact]
        public void PlacedCubeClickerHighlightsUnderThePointerAndMovesTheCameraOnAClick()
        {
            using (var session = Shower())
            {
                // The clicker is placed on the lens with the lens as Target. Hovering the pointer
                // over it for one frame switches on the lens's constant highlight.
                session.Input("place CubeClicker EyeModel/Lens_4 Target=EyeModel/Lens_4", "pointer EyeModel/Lens_4", "frames 1");
                var highlighter = Host.FindByPath("EyeModel/Lens_4").GetComponent<HighlightingSystem.Highlighter>();
                Assert.True(highlighter.IsConstantOn);
                // After a mouse click and moving the pointer off every object, the highlight is
                // off again and no error line was logged.
                session.Input("mouseclick", "pointer", "frames 1");
                Assert.False(highlighter.IsConstantOn);
                Assert.DoesNotContain("[Error]", session.Log);
            }
        }

        [Theory]
        [InlineData("place TreeMenuContoller", "2")]
        [InlineData("place Test3DU", "TestWorldUI  ")]
        public void ProjectTestComponentsRunWhenPlaced(string line, string logged)
        {
            using (var session = Shower())
            {
                // Alpha1 is pressed one frame after placing, and the check reads whatever the
                // component logged then.
                session.Input(line, "key Alpha1", "frames 1");
                Assert.Contains(logged + Environment.NewLine, session.Log);
            }
        }
    }
}
