/*
 * Wraps one hotpoint transform so it can be highlighted, tinted, shown or hidden. The constructor
 * adds a Highlighter and keeps the MeshRenderer's material, which SetColor later tints. Visibility
 * is switched through scale, not activation.
 */
namespace SELBETO.Anatomy
{
    using HighlightingSystem;
    using UnityEngine;
    /// <summary>
    /// 滚动触发热点管理
    /// 执行移出、移进、旋转操作
    /// </summary>
    public class HotpointModelView : IModelView, System.IDisposable
    {

        private Highlighter highLighter;

        private Material mat;
        public HotpointModelView(string id, Transform _trans)
        {
            ID = id;
            Trans=_trans;          
            highLighter = _trans.gameObject.AddComponent<Highlighter>();
            Renderer meshRenderer = _trans.GetComponent<MeshRenderer>();
            // Reading renderer.material gives this renderer its own material instance, so SetColor
            // changes only this hotpoint.
            mat = meshRenderer.material;
        }

        public string ID
        {
            get; set;
        }

        public UnityEngine.Transform Trans
        {
            get; set;
        }

        public bool State
        {
            get; set;
        }

        public void Hide()
        {
            // Scaling to zero hides the object while leaving it active.
            Trans.transform.localScale = Vector3.zero;
        }

        public void OnReset()
        {

            // Turns the highlight off with a 0.25 second transition and restores full scale,
            // undoing both SetHighlight and Hide.
            highLighter.ConstantOff(0.25f);
            Trans.transform.localScale = Vector3.one;
        }

        public void Show()
        {
            Trans.transform.localScale = Vector3.one;

        }

        #region IDisposable Support
        public void Dispose()
        {
            if (Trans == null) return;
            GameObject.Destroy(Trans.gameObject);
        }
        #endregion

        public void SetHighlight()
        {
            // Zero transition time, so the green highlight appears at once.
            highLighter.ConstantOn(Color.green, 0);
        }

        public void SetNoHighlight()
        {
            highLighter.ConstantOff(0.25f);
        }

        public void SetColor(Color _color)
        {
            mat.color = _color;
        }
    }
}
