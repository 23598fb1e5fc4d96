// The start scene as the player lays it out: the root object GameRoot with GameRoot and the install component,
// the canvas the installs scale, the main camera and the event system.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public class StartScene
    {
        public GameObject Root { get; private set; }
        public GameInstallBase Install { get; private set; }

        public bool Quit { get { return Host.QuitRequested; } }

        /// <summary>Builds the start scene for the named install component and scene id, as Unity loads it;
        /// "field=value" sets a scene field of the install component (as the scene file does).</summary>
        public static StartScene Open(string installClass, string sceneId, params string[] installFields)
        {
            Type installType = typeof(GameRoot).Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == installClass && typeof(GameInstallBase).IsAssignableFrom(t));
            if (installType == null)
            {
                throw new ArgumentException("no install component named " + installClass);
            }
            var scene = new StartScene();

            // The main camera of the scene is there when the install wakes (Camera.main finds it); its orbit
            // view wakes after the install, whose touch event it reads.
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            // The camera below the main camera that the note window's pencil lines are placed for.
            var drawCamera = new GameObject("Camera");
            drawCamera.AddComponent<Camera>();
            drawCamera.transform.SetParent(camera.transform, false);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();

            // Scene fields are set before Awake runs: the root is built inactive and woken at the end.
            scene.Root = new GameObject("GameRoot");
            scene.Root.SetActive(false);
            scene.Install = (GameInstallBase)scene.Root.AddComponent(installType);
            foreach (string field in installFields)
            {
                int eq = field.IndexOf('=');
                System.Reflection.FieldInfo info = installType.GetField(field.Substring(0, Math.Max(eq, 0)));
                if (info == null)
                {
                    throw new ArgumentException("no scene field " + field + " on " + installClass);
                }
                info.SetValue(scene.Install, Convert.ChangeType(field.Substring(eq + 1), info.FieldType));
            }
            var anatomy = scene.Install as AnatomyGameInstall;
            if (anatomy != null)
            {
                anatomy.canvas = scaler;
            }
            GameRoot gameRoot = scene.Root.AddComponent<GameRoot>();
            gameRoot.SceneName = sceneId;
            gameRoot.ShowLog = true;
            scene.Root.SetActive(true);
            camera.AddComponent<SELBETO.CameraControl.CameraRotateView>();
            if (sceneId == "ARConfigScene")
            {
                AddARTargetImageTool(canvas);
            }
            return scene;
        }

        /// <summary>
        /// The AR config scene also holds the target the model is fitted on (ARImageTarget, its image on a quad) and
        /// the AR target image tool window (a placeholder for its art) whose sliders and buttons are wired to it.
        /// </summary>
        private static void AddARTargetImageTool(GameObject canvas)
        {
            var target = new GameObject("ARImageTarget");
            var quad = new GameObject("Quad");
            quad.transform.SetParent(target.transform, false);
            var window = new GameObject("ARTargetImageToolWindow");
            window.IsPlaceholder = true;
            window.transform.SetParent(canvas.transform, false);
            var tool = window.AddComponent<ARTargetImageToolWindow>();
            tool.targetImageQuadMat = quad.AddComponent<MeshRenderer>();
            Action<string, Action<Slider>> slider = (path, set) =>
            {
                Slider s = window.transform.Find("Panel_editor/" + path).GetComponent<Slider>();
                s.onValueChanged.AddListener(v => set(s));
            };
            slider("Panel_scale/Slider_scale", tool.SetScale);
            slider("Panel_postion/Slider_X", tool.SetPostionX);
            slider("Panel_postion/Slider_Y", tool.SetPostionY);
            slider("Panel_postion/Slider_Z", tool.SetPostionZ);
            slider("Panel_rotation/Slider_X", tool.SetRotationX);
            slider("Panel_rotation/Slider_Y", tool.SetRotationY);
            slider("Panel_rotation/Slider_Z", tool.SetRotationZ);
            window.transform.Find("Button_target").GetComponent<Button>().onClick.AddListener(() => tool.LoadTexture());
            window.transform.Find("Button_load").GetComponent<Button>().onClick.AddListener(tool.LoadModle);
            window.transform.Find("Button_auto").GetComponent<Button>().onClick.AddListener(tool.ButtonAuto);
            window.transform.Find("Button_save").GetComponent<Button>().onClick.AddListener(tool.ButtonSave);
        }
    }
}
