/*
 * Declares a static class whose only method, Show3DUI, has an empty body.
 */
using SELBETO;
using SELBETO.UI;
using UnityEngine;

namespace SELBETO
{
    public static class UIManagerExtension {

        public static void Show3DUI()
        {
        }
        
    }
}
