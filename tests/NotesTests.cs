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
    public class NotesTests : IDisposable
    {
        const string Pen = "UIManager/UICanvas(Clone)/SystemToolBar(Clone)/Button_画笔";
        const string Note = "UIManager/UICanvas(Clone)/NormalRoot/NoteControlWindow";
        const string SaveAs = "UIManager/UICanvas(Clone)/NormalRoot/ImageShowWinow/Button_另存为";

        private readonly string writePath = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N"));

        public NotesTests()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", writePath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
            ImageShowWinow.CallBackImageSaveAction = null;
            if (Directory.Exists(writePath)) Directory.Delete(writePath, true);
        }

        private static PlayerSession OpenNotes()
        {
            var session = new PlayerSession("AnatomyPCGameInstall", "AnatomyPCScene");
            session.Input("frames 60", "click " + Pen, "frames 5");
            return session;
        }

        private static Transform Child(string path)
        {
            return Host.FindByPath(path).transform;
        }

        [Fact]
        public void PencilAndArrowDrawLinesAtTheChosenSizeAndUndoHidesTheLast()
        {
            using (var session = OpenNotes())
            {
                session.Input("click " + Note + "/Button_铅笔", "click " + Note + "/Toggle_Size_2",
                    "drag " + Note + "/PanitPanel 900 500 120 40",
                    "click " + Note + "/Button_箭头", "drag " + Note + "/PanitPanel 700 300 -50 80",
                    "click " + Note + "/Button_撤销");
                Transform canvas = Child(Note + "/PanitPanel");
                Assert.Equal(new[] { "Line_1", "Arrow_2" }, canvas.Cast<Transform>().Select(t => t.name).ToArray());
                LineRenderer line = canvas.GetChild(0).GetComponent<LineRenderer>();
                Assert.Equal(0.1f, line.startWidth, 4);
                Assert.True(line.positionCount >= 2);
                Assert.Equal(5, canvas.GetChild(1).GetComponent<LineRenderer>().positionCount);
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
                Assert.Single(NoteController.Instance.noteList);
                Assert.Contains("创建 肱骨头", session.Log);
            }
        }

        [Fact]
        public void SaveAsWritesTwoGalleryImagesAndTheTipSaysSo()
        {
            using (var session = OpenNotes())
            {
                session.Input("click " + Note + "/Button_铅笔", "drag " + Note + "/PanitPanel 900 500 120 40",
                    "click " + Note + "/Button_保存", "frames 3", "click " + SaveAs, "frames 150",
                    "click " + Pen, "frames 5", "click " + Note + "/Button_保存", "frames 3", "click " + SaveAs);
                string gallery = Path.Combine(writePath, "Gallery", "image");
                Assert.Equal(new[] { "SELBETO_img_1.jpg", "SELBETO_img_2.jpg" },
                    Directory.GetFiles(gallery).Select(Path.GetFileName).OrderBy(n => n).ToArray());
                Texture2D saved = new Texture2D(2, 2);
                Assert.True(saved.LoadImage(File.ReadAllBytes(Path.Combine(gallery, "SELBETO_img_2.jpg"))));
                Assert.Equal(Screen.width, saved.width);
                Assert.Equal("保存成功", Child("UIManager/UICanvas(Clone)/PopupRoot/TipWindow").GetComponent<Text>().text);
            }
        }

        const string Manager = "UIManager/UICanvas(Clone)/PopupRoot/ImageManagerWindow";

        // Two shots saved through SaveImageWinow with the viewer's ImageManagerController, the way
        // ModelViewWindow's add button hands a capture and its controller to that window.
        private static void SaveShot(PlayerSession session, string name)
        {
            var controller = SimpleContext.Get<ImageManagerController>();
            MonoSingleton<ImageManager>.Instance.Capture(null, false, o =>
                MonoSingleton<UIManager>.Instance.ShowUIView<SaveImageWinow>(new MessageData<object, object>(o, controller)));
            session.Input("frames 2", "type UIManager/UICanvas(Clone)/PopupRoot/SaveImageWinow/InputField " + name,
                "click UIManager/UICanvas(Clone)/PopupRoot/SaveImageWinow/Button-确定", "frames 10");
        }

        [Fact]
        public void TheManagerListsSavedShotsRenamesOneAndDeletesTheOther()
        {
            using (var session = OpenNotes())
            {
                SaveShot(session, "first");
                SaveShot(session, "second");
                string dir = Path.Combine(writePath, "ScreenShot");
                ThumbInfoData saved = JsonUtility.FromJson<ThumbInfoData>(File.ReadAllText(Path.Combine(dir, "NoteConfig.json")));
                Assert.Equal(new[] { "first", "second" }, saved.ScreenShotInfoList.Select(i => i.Name).ToArray());
                ThumbInfo first = saved.ScreenShotInfoList[0], second = saved.ScreenShotInfoList[1];
                Texture2D thumb = new Texture2D(2, 2);
                Assert.True(thumb.LoadImage(File.ReadAllBytes(second.ThumbPath)));
                Assert.Equal(new[] { Screen.width / 10, Screen.height / 10 }, new[] { thumb.width, thumb.height });

                ManagerCenter.Dispatch(0, "UI_SHOW", "ImageManagerWindow");
                session.Input("frames 2", "click " + Manager + "/Button_编辑");
                Transform[] panels = Child(Manager).Cast<Transform>().Where(t => t.name == "ThumbImagePanel(Clone)").ToArray();
                Assert.Equal(2, panels.Length);
                // Both clones have one name: a path reaches the first; the second is selected directly.
                panels[1].Find("Button_Selected").GetComponent<Toggle>().isOn = true;
                session.Input("type " + Manager + "/ThumbImagePanel(Clone)/InputField renamed",
                    "click " + Manager + "/Button_删除", "click " + Manager + "/Button_保存");

                saved = JsonUtility.FromJson<ThumbInfoData>(File.ReadAllText(Path.Combine(dir, "NoteConfig.json")));
                Assert.Equal("renamed", saved.ScreenShotInfoList.Single().Name);
                Assert.True(File.Exists(first.Path) && File.Exists(first.ThumbPath));
                Assert.False(File.Exists(second.Path) || File.Exists(second.ThumbPath));
            }
        }

        [Fact]
        public void DeletionsWithoutSaveAreDroppedWhenTheManagerCloses()
        {
            using (var session = OpenNotes())
            {
                SaveShot(session, "kept");
                string config = Path.Combine(writePath, "ScreenShot", "NoteConfig.json");
                string before = File.ReadAllText(config);
                ManagerCenter.Dispatch(0, "UI_SHOW", "ImageManagerWindow");
                session.Input("frames 2", "click " + Manager + "/Button_编辑", "toggle " + Manager + "/ThumbImagePanel(Clone)/Button_Selected on",
                    "click " + Manager + "/Button_删除", "click " + Manager + "/Button_关闭", "frames 2");
                Assert.Equal(before, File.ReadAllText(config));
                // The config, the picture and its thumbnail.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(writePath, "ScreenShot")).Length);
            }
        }

        [Fact]
        public void CanvasStrokesAreUndoneAndRedoneOnTheTexture()
        {
            Host.Reset();
            var go = new GameObject("canvas");
            go.AddComponent<RectTransform>();
            Image image = go.AddComponent<Image>();
            var canvas = new PencilDrawingCanvas(image);
            Texture2D texture = image.sprite.texture;
            Input.SetMousePosition(new Vector3(-20, 0, 0));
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
            foreach (float dx in new[] { 30f, 0f, 40f })
            {
                Input.SetMousePosition(new Vector3(100, 100, 0));
                lines.LineFeatureOnClickBegan(null);
                Input.SetMousePosition(new Vector3(100 + dx, 100, 0));
                lines.LineFeatureOnClickHold();
                lines.LineFeatureOnClickReleased();
                if (dx == 30f) lines.Undo();
            }
            Host.RunFrame();
            Assert.Equal(new[] { "Line_1" }, parent.Cast<Transform>().Select(t => t.name).ToArray());
            Assert.Equal(140f, parent.GetChild(0).GetComponent<LineRenderer>().GetPosition(1).x);
            Host.Reset();
        }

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
