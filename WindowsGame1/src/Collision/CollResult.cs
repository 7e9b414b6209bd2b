/*
 * Pairs a hit flag with a surface normal as mutable fields.
 */
using Microsoft.Xna.Framework;

namespace Collision
{
    class CollResult
    {
        public Vector3 normal;
        public bool result;
    }
}
