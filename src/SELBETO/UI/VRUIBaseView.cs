/*
 * An empty UIViewBase subclass that VRUIAnimBaseView builds on.
 */
using UnityEngine;

namespace SELBETO.UI
{
    public class VRUIBaseView : UIViewBase
    {

    }
}
