// Notes, drawing, screenshots and the saved-image manager, run from the PC viewer as a user does.
using System;
using System.IO;
using System.Linq;
using SELBETO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets a new instance of this class, so each one has its own temporary data folder.
    /// The environment variable it sets is process-wide, which works because the assembly turns off
    /// parallel test runs.
    /// </summary>
    public class NotesTests : IDisposable
    {
        const string Pen = "UIManager/UICanvas(Clone)/SystemToolBar(Clone)/Button_画笔";
        const string Note = "UIManager/UICanvas(Clone)/NormalRoot/NoteControlWindow";
        const string SaveAs = "UIManager/UICanvas(Clone)/NormalRoot/ImageShowWinow/Button_另存为";

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so the folder name is "notes-" plus
        /// one unbroken token that no other test shares.
        /// </summary>
        private readonly string writePath = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N"));

        public NotesTests()
        {
            // Every file the tests read later, under Gallery, ViewData and ScreenShot, is looked
            // up below writePath, so the player's persistent data must point here before a session
            // starts.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", writePath);
        }

        public void Dispose()
        {
            // All three resets are needed: the variable and the static save callback would
            // otherwise carry into the next test. The Exists check covers tests that never wrote a
            // file.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
            ImageShowWinow.CallBackImageSaveAction = null;
            if (Directory.Exists(writePath)) Directory.Delete(writePath, true);
        }

        /// <summary>
        /// Loads the anatomy PC scene, waits 60 frames for it to settle, then clicks the toolbar
        /// pen button and waits 5 frames so the note window's children can be found. The caller
        /// must dispose the returned session.
        /// </summary>
        private static PlayerSession OpenNotes()
        {
            var session = new PlayerSession("AnatomyPCGameInstall", "AnatomyPCScene");
            session.Input("frames 60", "click " + Pen, "frames 5");
            return session;
        }

        /// <summary>
        /// The path is resolved on each call, so it reads the scene as it is after the inputs
        /// already sent.
        /// </summary>
        private static Transform Child(string path)
        {
            return Host.FindByPath(path).transform;
        }

        [Fact]
        public void PencilAndArrowDrawLinesAtTheChosenSizeAndUndoHidesTheLast()
        {
            using (var session = OpenNotes())
            {
                // Each drag gives a start point and then an offset. The arrow stroke is drawn
                // after the line, and the final click is on Button_撤销.
                session.Input("click " + Note + "/Button_铅笔", "click " + Note + "/Toggle_Size_2",
                    "drag " + Note + "/PanitPanel 900 500 120 40",
                    "click " + Note + "/Button_箭头", "drag " + Note + "/PanitPanel 700 300 -50 80",
                    "click " + Note + "/Button_撤销");
                Transform canvas = Child(Note + "/PanitPanel");
                // Both children remain in creation order. One counter numbers lines and arrows
                // together, giving Line_1 and then Arrow_2, and the undo did not remove the
                // arrow's object.
                Assert.Equal(new[] { "Line_1", "Arrow_2" }, canvas.Cast<Transform>().Select(t => t.name).ToArray());
                LineRenderer line = canvas.GetChild(0).GetComponent<LineRenderer>();
                // Toggle_Size_2 must give a width of 0.1. The third argument compares to 4 decimal
                // places.
                Assert.Equal(0.1f, line.startWidth, 4);
                Assert.True(line.positionCount >= 2);
                Assert.Equal(5, canvas.GetChild(1).GetComponent<LineRenderer>().positionCount);
                // Undo hides the arrow with SetActive(false) instead of destroying it, so its five
                // points are still there for the assert above.
                Assert.False(canvas.GetChild(1).gameObject.activeSelf);
            }
        }

        [Fact]
        public void ATapOnTheBackgroundAddsATextNote()
        {
            using (var session = OpenNotes())
            {
                session.Input("click " + Note + "/NoteClickBg",
                    "type " + Note + "/NotePanelBg/ModelNotePanel(Clone)/InputField 肱骨头");
                // One tap on NoteClickBg must add exactly one note. The log must also show the
                // creation line with the typed text.
                Assert.Single(NoteController.Instance.noteList);
                Assert.Contains("创建 肱骨头", session.Log);
            }
        }

        [Fact]
        public void SaveAsWritesTwoGalleryImagesAndTheTipSaysSo()
        {
            using (var session = OpenNotes())
            {
                // Two full save rounds run here. The 150 frames let the first round finish before
                // the pen button is clicked again for the second.
                session.Input("click " + Note + "/Button_铅笔", "drag " + Note + "/PanitPanel 900 500 120 40",
                    "click " + Note + "/Button_保存", "frames 3", "click " + SaveAs, "frames 150",
                    "click " + Pen, "frames 5", "click " + Note + "/Button_保存", "frames 3", "click " + SaveAs);
                string gallery = Path.Combine(writePath, "Gallery", "image");
                // Files are named by a running number, so the second save gets _2. OrderBy makes
                // the check independent of the order the directory lists them in.
                Assert.Equal(new[] { "SELBETO_img_1.jpg", "SELBETO_img_2.jpg" },
                    Directory.GetFiles(gallery).Select(Path.GetFileName).OrderBy(n => n).ToArray());
                // The 2×2 size is only a placeholder, because LoadImage resizes the texture to the
                // decoded JPEG. A width equal to Screen.width shows that the whole screen was
                // captured.
                Texture2D saved = new Texture2D(2, 2);
                Assert.True(saved.LoadImage(File.ReadAllBytes(Path.Combine(gallery, "SELBETO_img_2.jpg"))));
                Assert.Equal(Screen.width, saved.width);
                Assert.Equal("保存成功", Child("UIManager/UICanvas(Clone)/PopupRoot/TipWindow").GetComponent<Text>().text);
            }
        }

        /// <summary>
        /// Bar is a cloned right-toolbar button picked by an index in brackets. Here [10] opens the
        /// views window and [8] opens the image manager.
        /// </summary>
        const string Bar = "UIManager/UICanvas(Clone)/FixedRoot/RightToolBar/Button_big(Clone)";
        const string Views = "UIManager/UICanvas(Clone)/NormalRoot/ModelViewWindow";
        const string SaveShot = "UIManager/UICanvas(Clone)/PopupRoot/SaveImageWinow";
        const string Manager = "UIManager/UICanvas(Clone)/PopupRoot/ImageManagerWindow";

        private static PlayerSession Shower()
        {
            // This uses a different install and scene from OpenNotes, and passes
            // avideoAssetInstall=true as an install field.
            var session = new PlayerSession("GameInstall", "AtatomyShower", "avideoAssetInstall=true");
            session.Input("frames 60");
            return session;
        }

        // The object shower's views button: two shots saved through SaveImageWinow, listed, one renamed, the other deleted.
        [Fact]
        public void TheViewsWindowSavesTwoShotsListsThemRenamesOneAndDeletesTheOther()
        {
            using (var session = Shower())
            {
                session.Input("click " + Bar + "[10]",
                    "click " + Views + "/Button_添加", "frames 2", "type " + SaveShot + "/InputField first", "click " + SaveShot + "/Button-确定",
                    "click " + Views + "/Button_添加", "frames 2", "type " + SaveShot + "/InputField second", "click " + SaveShot + "/Button-确定");
                // Saved views are recorded as JSON in ViewData/EyeModel.json, in the order they
                // were added.
                string config = Path.Combine(writePath, "ViewData", "EyeModel.json");
                ThumbInfoData saved = JsonUtility.FromJson<ThumbInfoData>(File.ReadAllText(config));
                Assert.Equal(new[] { "first", "second" }, saved.ScreenShotInfoList.Select(i => i.Name).ToArray());
                ThumbInfo first = saved.ScreenShotInfoList[0], second = saved.ScreenShotInfoList[1];
                Texture2D thumb = new Texture2D(2, 2);
                Assert.True(thumb.LoadImage(File.ReadAllBytes(second.ThumbPath)));
                // Thumbnails use integer tenths of the screen size; for example, a 1920×1080
                // screen gives 192×108.
                Assert.Equal(new[] { Screen.width / 10, Screen.height / 10 }, new[] { thumb.width, thumb.height });
                Assert.Equal(2, Child(Views).Cast<Transform>().Count(t => t.name == "ThumbImagePanel(Clone)"));

                // Panel indices start at 1 here: [1] is "first", which gets renamed, and [2] is
                // "second", which gets selected and deleted. Button_保存 then writes the result.
                session.Input("click " + Views + "/Button_编辑", "type " + Views + "/ThumbImagePanel(Clone)[1]/InputField renamed",
                    "toggle " + Views + "/ThumbImagePanel(Clone)[2]/Button_Selected on", "click " + Views + "/Button_删除", "click " + Views + "/Button_保存");
                saved = JsonUtility.FromJson<ThumbInfoData>(File.ReadAllText(config));
                Assert.Equal("renamed", saved.ScreenShotInfoList.Single().Name);
                // first.Path was read before the rename, so renaming keeps the files where they
                // were and only changes the stored name.
                Assert.True(File.Exists(first.Path) && File.Exists(first.ThumbPath));
                Assert.False(File.Exists(second.Path) || File.Exists(second.ThumbPath));
            }
        }

        // No window of the program writes into ScreenShot/, so the shot is saved by the registered controller itself;
        // the shower's notes button lists it, and a deletion without save is dropped when the window closes.
        [Fact]
        public void TheNotesButtonListsScreenShotsAndDropsDeletionsWithoutSave()
        {
            using (var session = Shower())
            {
                // The controller is taken straight from SimpleContext, with a 40×20 texture and
                // null as the third argument. This writes NoteConfig.json together with the image
                // files.
                SimpleContext.Get<ImageManagerController>().SaveImage("kept", new Texture2D(40, 20), null);
                string config = Path.Combine(writePath, "ScreenShot", "NoteConfig.json");
                string before = File.ReadAllText(config);
                session.Input("click " + Bar + "[8]", "frames 2");
                Assert.Equal("kept", Child(Manager + "/ThumbImagePanel(Clone)/InputField").GetComponent<InputField>().text);
                session.Input("click " + Manager + "/Button_编辑", "toggle " + Manager + "/ThumbImagePanel(Clone)/Button_Selected on",
                    "click " + Manager + "/Button_删除", "click " + Manager + "/Button_关闭", "frames 2");
                // Closing the window without saving must leave the config byte for byte as it was,
                // and must leave the image files on disk.
                Assert.Equal(before, File.ReadAllText(config));
                // The config, the picture and its thumbnail.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(writePath, "ScreenShot")).Length);
            }
        }

        [Fact]
        public void CanvasStrokesAreUndoneAndRedoneOnTheTexture()
        {
            // No PlayerSession is used here, so Host is reset by hand both before and after the
            // test to clear leftover objects.
            Host.Reset();
            var go = new GameObject("canvas");
            go.AddComponent<RectTransform>();
            Image image = go.AddComponent<Image>();
            var canvas = new PencilDrawingCanvas(image);
            Texture2D texture = image.sprite.texture;
            Input.SetMousePosition(new Vector3(-20, 0, 0));
            // A horizontal drag from (-20,0) across 40 units must mark texture pixel (50,50). Undo
            // must clear it to alpha 0, and redo must bring back opaque black.
            UIInput.Drag(go, new Vector2(40, 0));
            Assert.Equal(1f, texture.GetPixel(50, 50).a);
            canvas.UnDo();
            Assert.Equal(0f, texture.GetPixel(50, 50).a);
            canvas.ReDo();
            Assert.Equal(Color.black, texture.GetPixel(50, 50));
            Host.Reset();
        }

        [Fact]
        public void ANewLineDropsTheUndoneOneAndAClickWithoutMoveLeavesNoLine()
        {
            Host.Reset();
            Transform parent = new GameObject("lines").transform;
            var lines = new PencilLineMgr(parent, null);
            // There are three strokes: dx 30 is drawn and then undone, dx 0 is a click with no
            // move, and dx 40 is a real line.
            foreach (float dx in new[] { 30f, 0f, 40f })
            {
                Input.SetMousePosition(new Vector3(100, 100, 0));
                lines.LineFeatureOnClickBegan(null);
                Input.SetMousePosition(new Vector3(100 + dx, 100, 0));
                lines.LineFeatureOnClickHold();
                lines.LineFeatureOnClickReleased();
                if (dx == 30f) lines.Undo();
            }
            // Dropped lines are removed with Unity's deferred Destroy, so one frame has to run
            // before the hierarchy shows they are gone.
            Host.RunFrame();
            Assert.Equal(new[] { "Line_1" }, parent.Cast<Transform>().Select(t => t.name).ToArray());
            // The only line left is the dx 40 stroke. Its end point is 100 + 40 = 140, and it is
            // named Line_1.
            Assert.Equal(140f, parent.GetChild(0).GetComponent<LineRenderer>().GetPosition(1).x);
            Host.Reset();
        }

        /// <summary>
        /// A 5×3 source scaled by 0.1 gives 0.5×0.3, which must be raised to 1×1. A 1920×1080
        /// source gives exactly 192×108.
        /// </summary>
        [Theory]
        [InlineData(1920, 1080, 192, 108)]
        [InlineData(5, 3, 1, 1)]
        public void ThumbnailsAreATenthOfEachSideAndAtLeastOnePixel(int w, int h, int tw, int th)
        {
            Texture2D thumb = ImageUtil.ScaleTexture(new Texture2D(w, h), 0.1f);
            Assert.Equal(new[] { tw, th }, new[] { thumb.width, thumb.height });
        }
    }
}
