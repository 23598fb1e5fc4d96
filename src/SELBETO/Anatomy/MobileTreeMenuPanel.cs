/*
 * A tree menu variant whose HideView calls the inherited Hide instead of the base HideView, so its
 * callback argument goes unused.
 */
using DG.Tweening;
using SELBETO.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELBETO.Anatomy {
    [CustomUIClass("MobileTreeMenuPanel", typeof(MobileTreeMenuPanel))]
    public class MobileTreeMenuPanel : TreeMenuPanel
    {

        public MobileTreeMenuPanel() :base()
        {
        }


        public override void HideView(Action _action = null)
        {
            Hide();
        }

    }

}
