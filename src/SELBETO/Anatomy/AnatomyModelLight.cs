/*
 * Holds the extra renderers that a model view attaches to its model.
 */
using UnityEngine;

namespace SELBETO.Anatomy
{
    /// <summary>
    /// 解剖模型
    /// </summary>
    public class AnatomyModelLight : MonoBehaviour
    {
        public Renderer[] renderers;
    }
}
