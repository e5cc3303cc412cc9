using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>Rect-related utilities</summary>
    public static class UnityRectExtensions
    {
        /// <summary>Create a new Rect inflated by a vector.</summary>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // Delta is added on every side, so a rect 10 wide with delta.x 2 becomes 14 wide and
            // starts 2 further left. A negative delta shrinks the rect.
            return new Rect(r.xMin - delta.x, r.yMin - delta.y, r.width + delta.x * 2,  r.height + delta.y * 2);
        }
    }
}
