/*
 * Handler type for click events that receives a GameObject.
 */
using UnityEngine;

namespace SELBETO
{
    public delegate void ClickDelegate(GameObject _obj);
}
