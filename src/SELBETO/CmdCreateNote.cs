/*
 * A command that, when executed, loads the note panel prefab through the resource loader, attaches
 * a NotePanel component, adds it to the shared note list and places it under the given parent at
 * the given position; Undo disposes that note.
 */
using UnityEngine;

namespace SELBETO
{
    /// <summary>
    /// 创建笔记命令
    /// </summary>
    public class CmdCreateNote : ControlBaseCommand
    {
        Transform parent;
        Vector3 position;

        InoteInfo note;
        GameObject panel;
        /// <summary>
        /// prefab路径
        /// </summary>
        string panelPath = "Bundles/Prefabs/UI/UI/ModelNotePanel";

        public CmdCreateNote(Transform _parent, Vector3 _pos)
        {
            parent = _parent;
            position = _pos;
        }

        /// <summary>
        /// SetParent keeps the world transform by default, which can change localScale, so the
        /// scale is reset to one after parenting. The cast to RectTransform expects the prefab root
        /// to be a UI element.
        /// </summary>
        public override void Excute()
        {
            //加载Prefab
            panel = SimpleContext.Get<IResLoad>().LoadGameObject(panelPath);
            //初始化
            note = panel.AddComponent<NotePanel>();
            //添加进管理
            NoteController.Instance.noteList.Add(note);
            //设置其父节点为模型笔记的笔记面板
            panel.transform.SetParent(parent);
            //设置缩放
            panel.transform.localScale = Vector3.one;
            //设置位置
            (panel.transform as RectTransform).anchoredPosition = position;
        }

        public override void Undo()
        {
            note.Dispose();
        }

    }

}
