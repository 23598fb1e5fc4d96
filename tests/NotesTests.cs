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
    }
}
