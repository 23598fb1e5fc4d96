/*
 * ObjectMessage bundles two untyped payloads. SceneObjctManager is a singleton registry of
 * ISceneObject entries keyed by name. ObjectControlBase adds itself from Awake and removes itself
 * in OnDestroy, and the lookup methods resolve a name to its GameObject or to one of its
 * components. Initialize attaches ObjectControlBase to every object with the given tags, which
 * registers them. Clear empties the base and the registry but destroys nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELBETO
{
    public class ObjectMessage
    {
        public object ObjectParm1;
        public object ObjectParm2;

        public ObjectMessage(object _objectParm1,object _objectParm2)
        {
            ObjectParm1 = _objectParm1;
            ObjectParm2 = _objectParm2;
        }
    }

    public class SceneObjctManager : ManageBase, ISingleton
    {
        public static SceneObjctManager Instance { get { return MonoSingletonProperty<SceneObjctManager>.Instance; } }
        public void Dispose()
        {
            MonoSingletonProperty<SceneObjctManager>.Dispose();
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

        private void OnDisable()
        {
            Dispose();
        }

        public void Initialize<T>(params string[] _tagName) where T : Component
        {
            List<GameObject> objectList = null;
            for (int i = 0; i < _tagName.Length; i++)
            {
                // On an active object, adding the component runs its Awake, which registers the
                // object under its cleaned name.
                objectList = GameUtil.GetObjectListByTag(_tagName[i]);
                foreach (var item in objectList)
                {
                    item.AddComponent<ObjectControlBase>();
                }
            }
        }

        //保存所有当前场景物体
        private Dictionary<string, ISceneObject> DicSceneObject = new Dictionary<string, ISceneObject>();
        /// <summary>
        /// 清空
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // Objects destroyed later still call RemoveObject, which ignores names that are
            // already gone.
            DicSceneObject.Clear();
        }

        /// <summary>
        /// First registration wins: a repeated name only produces a warning and is ignored until
        /// RemoveObject frees it.
        /// </summary>
        public void RegistObject(string _name, ISceneObject _obj)
        {
            if (DicSceneObject.ContainsKey(_name))
            {
                Debug.LogWarning("对象重名，请检查：" + _name);
                return;
            }

            DicSceneObject.Add(_name, _obj);
        }

        /// <summary>
        /// 移除物体
        /// </summary>
        /// <param name="_name"></param>
        public void RemoveObject(string _name)
        {
            if (DicSceneObject.ContainsKey(_name))
            {
                DicSceneObject.Remove(_name);
            }
        }

        /// <summary>
        /// 获取物体
        /// </summary>
        /// <param name="_name"></param>
        /// <returns></returns>
        public GameObject GetObject(string _name)
        {
            // Unknown names give null rather than throwing.
            if (DicSceneObject.ContainsKey(_name))
            {
                return DicSceneObject[_name].GetGameObject();
            }
            return null;
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_name"></param>
        /// <returns></returns>
        public T GetComponent<T>(string _name) where T : Component
        {
            // Null when the name is unknown or the object has no T.
            if (DicSceneObject.ContainsKey(_name))
            {
                return DicSceneObject[_name].GetGameObject().GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// 添加组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_name"></param>
        /// <returns></returns>
        public T AddComponent<T>(string _name) where T : Component
        {
            // Unknown names log a warning and return null; otherwise the component is added to the
            // registered object.
            if (!DicSceneObject.ContainsKey(_name))
            {
                Debug.LogWarning("添加组件失败" + typeof(T).Name);
                return null;
            }
            return DicSceneObject[_name].GetGameObject().AddComponent<T>();
        }

        /// <summary>
        /// 移除组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_name"></param>
        public bool RemoveComponent<T>(string _name) where T : Component
        {
            // Returns true for any registered name, whether or not the object had a T. The
            // component is destroyed immediately, not at the end of the frame.
            if (!DicSceneObject.ContainsKey(_name))
            {
                Debug.LogWarning("添加组件失败" + typeof(T).Name);
                return false;
            }
            GameObject.DestroyImmediate(DicSceneObject[_name].GetGameObject().GetComponent<T>());
            return true;
        }

        public void LogAllSceneObject()
        {
            foreach (KeyValuePair<string, ISceneObject> kv in DicSceneObject)
            {
            }
        }
    }
}
