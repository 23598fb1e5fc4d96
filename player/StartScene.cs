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

        /// <summary>Builds the start scene for the named install component and scene id, as Unity loads it.
        /// Each field is "name=value": a scene field of the install component (e.g. audioAssetInstall=true).</summary>
        public static StartScene Open(string installClass, string sceneId, params string[] fields)
        {
            Type installType = typeof(GameRoot).Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == installClass && typeof(GameInstallBase).IsAssignableFrom(t));
            if (installType == null)
            {
                throw new ArgumentException("no install component named " + installClass);
            }
            var scene = new StartScene();

            // The orbit camera of the scene; it wakes after the install, whose touch event it reads.
            var camera = new GameObject("Main Camera");
            camera.SetActive(false);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<SELBETO.CameraControl.CameraRotateView>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();

            // Scene fields are set before Awake runs: the root is built inactive and woken at the end.
            scene.Root = new GameObject("GameRoot");
            scene.Root.SetActive(false);
            scene.Install = (GameInstallBase)scene.Root.AddComponent(installType);
            var anatomy = scene.Install as AnatomyGameInstall;
            if (anatomy != null)
            {
                anatomy.canvas = scaler;
            }
            foreach (string field in fields)
            {
                string[] pair = field.Split(new[] { '=' }, 2);
                System.Reflection.FieldInfo info = installType.GetField(pair[0]);
                if (info == null || pair.Length < 2)
                {
                    throw new ArgumentException("no scene field " + field + " on " + installClass);
                }
                info.SetValue(scene.Install, Convert.ChangeType(pair[1], info.FieldType));
            }
            GameRoot gameRoot = scene.Root.AddComponent<GameRoot>();
            gameRoot.SceneName = sceneId;
            gameRoot.ShowLog = true;
            scene.Root.SetActive(true);
            camera.SetActive(true);
            return scene;
        }
    }
}
