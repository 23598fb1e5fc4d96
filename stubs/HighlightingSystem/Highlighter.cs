// Stand-in for HighlightingSystem.Highlighter (outline highlight plugin): working state, nothing drawn.
using UnityEngine;

namespace HighlightingSystem
{
    /// <summary>
    /// Keeps the constant-highlight state of its object. Nothing is drawn; observers read
    /// IsConstantOn and ConstantColor. The fade time is accepted and the change takes effect at once.
    /// </summary>
    public class Highlighter : MonoBehaviour
    {
        /// <summary>True while the constant highlight is on.</summary>
        public bool IsConstantOn { get; private set; }

        /// <summary>Colour of the last ConstantOn.</summary>
        public Color ConstantColor { get; private set; }

        /// <summary>Turns the constant highlight on in the given colour.</summary>
        public void ConstantOn(Color color, float time)
        {
            ConstantColor = color;
            IsConstantOn = true;
        }

        /// <summary>Turns the constant highlight off.</summary>
        public void ConstantOff(float time)
        {
            IsConstantOn = false;
        }
    }
}
