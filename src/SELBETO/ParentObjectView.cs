/*
 * Object view that carries visibility and highlight changes from itself to its direct children.
 * Each override runs the base behaviour, then repeats the call on every entry of showObjectViews
 * whose Transform parent is currentObjectView's Transform. A child that is itself a
 * ParentObjectView passes the call further down through its own override.
 */
using UnityEngine;

namespace SELBETO
{
    public class ParentObjectView : ShowObjectViewBase
    {
        protected override void Start()
        {
            base.Start();
        }
        public override void Show()
        {
            base.Show();
            for (int i = 0; i < showObjectViews.Length; i++)
            {
                if (showObjectViews[i].Transform.parent == currentObjectView.Transform)
                {
                    showObjectViews[i].Show();
                }
            }
        }
        public override void Hide()
        {
            base.Hide();
            for (int i = 0; i < showObjectViews.Length; i++)
            {
                if (showObjectViews[i].Transform.parent == currentObjectView.Transform)
                {
                    showObjectViews[i].Hide();
                }
            }
            // Hiding also hides this object's sign label, after the children have been hidden.
            HideSignLabel();
        }
        public override void DisplayHighLight()
        {
            base.DisplayHighLight();
            for (int i = 0; i < showObjectViews.Length; i++)
            {
                if (showObjectViews[i].Transform.parent == currentObjectView.Transform)
                {
                    showObjectViews[i].DisplayHighLight();
                }
            }
        }
        public override void DisplayNormal()
        {
            base.DisplayNormal();
            for (int i = 0; i < showObjectViews.Length; i++)
            {
                if (showObjectViews[i].Transform.parent == currentObjectView.Transform)
                {
                    showObjectViews[i].DisplayNormal();
                }
            }
        }
    }
}
