/*
 * Base for scene objects that register themselves. Awake caches the transform and GameObject,
 * strips "(Clone)" from the object's name and calls OnInit. OnInit's Regist files the object in
 * SceneObjctManager under ObjectID, falling back to the cleaned name. OnDestroy removes that entry
 * and unbinds events. Dispatch sends event codes through SceneObjctManager.Excute, and subclasses
 * override Excute to react.
 */
using UnityEngine;

public interface ISceneObject : IControl
{
    string ObjectID { get; set; }
    GameObject GetGameObject();
}

namespace SELBETO
{
    public class ObjectControlBase : ControlBase< SceneObjctManager >, ISceneObject
    {
        protected Transform trans;  //自身物体
        protected GameObject go;
        protected string goName;

        [SerializeField]
        private string mObjectID;
        /// <summary>
        /// Serialized, so an ID set in the Inspector is used instead of the object name.
        /// </summary>
        public string ObjectID { get { return mObjectID; } set { mObjectID = value; } }

        protected virtual void Awake()
        {
            trans = transform;
            go = gameObject;
            goName = gameObject.name;
            gameObject.name = goName.Replace("(Clone)", "");

            OnInit();
        }

        protected virtual void OnDestroy()
        {
            trans = null;
            go = null;
            if(ObjectID != null)
            SceneObjctManager.Instance.RemoveObject(ObjectID);

            UnBind();
        }

        public override void OnInit()
        {
            Regist();
        }

        public virtual void Regist()
        {
            if (string.IsNullOrEmpty(ObjectID))
            {
                ObjectID = gameObject.name.Replace("(clone)", "");
            }
            // A name that is already taken only produces a warning. The first object stays
            // registered, and this one cannot be reached by ID.
            SceneObjctManager.Instance.RegistObject(ObjectID, this);
        }

        protected override SceneObjctManager GetInstance()
        {
            return SceneObjctManager.Instance;
        }

        public override void Excute(string eventCode, object message)
        {
        }

        /// <summary>
        /// 派遣消息
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="message"></param>
        public virtual void Dispatch(string eventCode, object message)
        {
            SceneObjctManager.Instance.Excute(eventCode, message);
        }

        /// <summary>
        /// 获取物体
        /// </summary>
        /// <returns></returns>
        public virtual GameObject GetGameObject()
        {
            return gameObject;
        }
    }
}
