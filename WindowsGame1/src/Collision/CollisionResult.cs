/*
 * Records one sphere-triangle contact, or a miss, and merges candidates so that only the nearest
 * hit survives.
 */
using Microsoft.Xna.Framework;

namespace Collision
{
    struct CollisionResult
    {
        public static CollisionResult CreateNoHit()
        {
            CollisionResult r = new CollisionResult();
            r.hasHit = false;
            r.location = Vector3.Zero;
            r.normal = Vector3.Zero;
            r.distanceSqr = 0;
            return r;
        }

        public void KeepClosest(CollisionResult result)
        {
            if (!result.hasHit)
            {
                return; // This never hits, don't bother.
            }

            // Replaces the stored value on the first hit or a strictly closer one; at equal
            // distance the earlier hit is kept.
            if (!hasHit || result.distanceSqr < distanceSqr)
            {
                // Closer hit than we already have.
                this = result;
            }
        }

        public bool hasHit;
        /// <summary>
        /// Squared distance, so hits can be compared without a square root.
        /// </summary>
        public float distanceSqr;
        public Vector3 location;
        public Vector3 normal;
    }
}
