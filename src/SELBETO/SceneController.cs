/*
 * SceneCode names the two event codes the controller answers. SceneController is a singleton that
 * binds both codes in OnInit, which SceneModuleManager calls; Excute then loads a scene by string
 * ID or reloads the current one. Scenes are found by reflection through CustomSceneClassAttribute
 * and cached, so each ID keeps one instance. Loading unloads the current scene, calls InitScene,
 * starts OpenScene as a coroutine on this MonoBehaviour and then makes the new scene current.
 * Update forwards OnUpdate to the current scene.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO.Flow;

namespace SELBETO
{
    public class SceneCode
    {
        public const string SCENE_RELOAD = "SCENE_RELOAD";
        public const string SCENE_LOAD = "SCENE_LOAD";
    }

    /// <summary>
    /// 场景切换器
    /// </summary>
    public class SceneController : ControlBase<SceneModuleManager>, ISingleton, ISceneController
    {
        //防止脚本在其它物体上，main一直初始化所有脚本
        public static SceneController Instance { get { return MonoSingletonProperty<SceneController>.Instance; } }
        /// <summary>
        /// 当前场景
        /// </summary>
        protected ISceneBase CurrentScene;
        /// <summary>
        /// 场景列表
        /// </summary>
        private Dictionary<string, ISceneBase> dicScene = new Dictionary<string, ISceneBase>();
        public void Dispose()
        {
            MonoSingletonProperty<SceneController>.Dispose();
        }

        /// <summary>
        /// 单例初始化
        /// </summary>
        public void OnSingletonInit()
        {
        }

        public void OnCreate()
        {
        }

        /// <summary>
        /// Unbinds the codes and disposes the singleton whenever this component is disabled.
        /// </summary>
        private void OnDisable()
        {
            UnBind();
            Dispose();
        }

        protected override SceneModuleManager GetInstance()
        {
            return SceneModuleManager.Instance;
        }

        /// <summary>
        /// 初始化绑定事件码
        /// </summary>
        public override void OnInit()
        {
            Bind(new string[] { SceneCode.SCENE_LOAD, SceneCode.SCENE_RELOAD });
        }

        /// <summary>
        /// 绑定事件的执行
        /// </summary>
        public override void Excute(string eventCode, object message = null)
        {
            switch (eventCode)
            {
                case SceneCode.SCENE_RELOAD:
                    // Reload passes the same instance, so it runs UnloadScene and then InitScene
                    // on that scene. With no current scene this only logs an error.
                    LoadScene(CurrentScene);
                    break;
                case SceneCode.SCENE_LOAD:
                    // The payload must be a non-null string; any other type only produces a
                    // warning.
                    if (message.GetType() == typeof(string))
                    {
                        LoadScene(message.ToString());
                    }
                    else
                    {
                        Debug.LogWarning("SCENE_LOAD:参数类型错误！");
                    }
                    break;
            }
        }

        protected virtual ISceneBase GetScene(string _sceneID)
        {
            ISceneBase _scene = null;
            //该场景没有存储过，通过反射获取实例
            if (!dicScene.ContainsKey(_sceneID))
            {
                // Only reached for IDs not cached yet. When the type lookup fails, null is
                // returned and LoadScene logs it.
                System.Type type = ReflectUtil.GetCustomClass<CustomSceneClassAttribute>(_sceneID);
                if (type == null)
                {
                    Debug.LogErrorFormat("{0}{1}", "类型获取为空！请检查是否添加属性：", _sceneID);
                    return null;
                }
                _scene = System.Activator.CreateInstance(type) as ISceneBase;
                _scene.SceneController = this;
                if (_scene == null)
                    return null;
                dicScene.Add(_sceneID, _scene);
            }
            _scene = dicScene[_sceneID];
            return _scene;
        }

        /// <summary>
        /// 加载场景
        /// </summary>
        public void LoadScene(string _sceneID)
        {
            ISceneBase _scene = GetScene(_sceneID);
            LoadScene(_scene);
        }

        /// <summary>
        /// 加载场景
        /// </summary>
        protected void LoadScene(ISceneBase _scene)
        {
            if (_scene == null)
            {
                Debug.LogError(_scene + "未获取到该场景！！！");
                return;
            }

            if (CurrentScene != null)
            {
                CurrentScene.UnloadScene();
            }

            // InitScene runs at once, while OpenScene continues over later frames. CurrentScene is
            // set right after the coroutine starts.
            _scene.InitScene();
            StartCoroutine(_scene.OpenScene());

            CurrentScene = _scene;
        }

        void Update()
        {
            if (CurrentScene != null)
            {
                CurrentScene.OnUpdate();
            }
        }

        /// <summary>
        /// Calls UnloadScene on every cached scene, not just the current one. The cache and
        /// CurrentScene are left as they are.
        /// </summary>
        public void UnLoadScene()
        {
            foreach (KeyValuePair<string, ISceneBase> items in dicScene)
            {
                items.Value.UnloadScene();
            }
        }
    }
}
