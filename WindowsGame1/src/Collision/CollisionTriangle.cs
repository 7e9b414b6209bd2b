using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PolygonSoupLibrary;

namespace Collision
{
    /// <summary>
    /// Caches the vertices and the face and edge normals, so sphere tests do no cross products.
    /// </summary>
    internal class CollisionTriangle
    {
        private Vector3[] verts;
        private Vector3 faceNormal;
        private Vector3[] edgeNormals;

        public CollisionTriangle(PolygonSoup.Triangle t)
        {
            verts = new Vector3[3];
            edgeNormals = new Vector3[3];

            verts[0] = t.a;
            verts[1] = t.b;
            verts[2] = t.c;
            // The distance tests treat this as unit length.
            faceNormal = t.normal;
            
            // Compute edge normals.
            for (int i = 0; i < 3; i++)
            {
                // For each edge we compute its normal and store it.
                edgeNormals[i] = -Vector3.Cross(verts[(i + 1) % 3] - verts[i], faceNormal);
                // Unit length makes dot products with this normal true distances, comparable with
                // sphereRadius. With a=(0,0,0), b=(0,1,0), c=(1,0,0) and normal +z, edge 0 gives
                // (-1,0,0), pointing away from c; PointInTriangle needs normals that point out of
                // the triangle.
                edgeNormals[i].Normalize();
            }
        }

        /// <summary>
        /// Hits are merged into result through KeepClosest, so result should start from CreateNoHit
        /// or an earlier hit.
        /// </summary>
        public void TestSphereCollision(ref Vector3 position, float sphereRadius, ref CollisionResult result)
        {
            // The sphere entirely ignores everything behind the triangles, using backface culling.
            Vector3 distanceToPlane = position - verts[0];

            // Amount by which the sphere has entered the face plane.
            // Computed by projecting distanceToPlane onto the faceNormal (depth along normal).
            float penetrationDepth;
            Vector3.Dot(ref distanceToPlane, ref faceNormal, out penetrationDepth);

            if (penetrationDepth < 0.0f)
            {
                // Behind the face, no hit.
                return;
            }

            // A centre 0.5 in front of the plane with radius 1 gives a depth of 0.5 and goes on to
            // the inside test.
            if (penetrationDepth > sphereRadius)
            {
                // Distance of sphere from triangle plane is too large.
                return;
            }
            
            // We now have a hit point candidate that lies directly on the triangle plane.
            // It might lie inside or outside the triangle.
            Vector3 hitPoint = position - (penetrationDepth * faceNormal);

            // Test for all cases.
            CollisionResult collResult;
            if (PointInTriangle(ref hitPoint))
            {
                // In this case, hitPoint is directly on the triangle face itself and we have a hit.
                // Hit position is hitPoint as computed above and hit normal is faceNormal.
                collResult.hasHit = true;
                Vector3 resultLocation = hitPoint - position;
                // This equals penetrationDepth squared, because the offset lies along the unit
                // normal: depth 0.5 gives 0.25.
                collResult.distanceSqr = resultLocation.LengthSquared();
                collResult.normal = faceNormal;
                collResult.location = hitPoint;
                result.KeepClosest(collResult);

                return; // Point is in triangle, no need to test any other cases.
            }

            // Point is off the triangle.
            // Loop through all edges and test the sphere against each edge
            // that the point lies outside of.
            for (int i = 0; i < 3; i++)
            {
                // We construct the edge direction pointing from the edge's first vertex to its second.
                Vector3 edgeDir = verts[(i + 1) % 3] - verts[i];

                // Project the point on to the edge normal stored with that edge.
                // For edge i, the two vertices that construct the edge are verts[i] and verts[(i + 1) % 3].
                Vector3 distance = hitPoint - verts[i];
                // Positive means hitPoint lies outside edge i, measured as a distance from its
                // line.
                float depth = Vector3.Dot(distance, edgeNormals[i]);

                if (depth < 0.0f)
                {
                    // The point is on the inside of this edge - go to the next edge.
                    continue;
                }

                // Returning here skips any remaining edges. Hits from earlier edges are already
                // stored in result.
                if (depth > sphereRadius)
                {
                    // Outside triangle AND off radius -> no hit.
                    return;
                }

                // Now we know the depth is inside [0, radius]
                Vector3 intersection = new Vector3();
                // The edge test measures from the sphere centre, not from hitPoint.
                if (SpherePartialEdgeCollide(ref position, ref verts[i], ref edgeDir, sphereRadius, ref intersection))
                {
                    collResult.hasHit = true;
                    collResult.distanceSqr = (intersection - position).LengthSquared();
                    collResult.normal = faceNormal;
                    collResult.location = intersection;
                    result.KeepClosest(collResult);
                }

            } // for all edge normals.
        }

        /// <summary>
        /// Finds the point on segment edgeV0..edgeV0+edgeDir closest to start, clamped to the ends,
        /// and compares its squared distance with sphereRadius squared. intersection is written
        /// even when it returns false.
        /// </summary>
        private bool SpherePartialEdgeCollide(ref Vector3 start, ref Vector3 edgeV0, ref Vector3 edgeDir, float sphereRadius, ref Vector3 intersection)
        {
            Vector3 distance = start - edgeV0;
            float dotpro = Vector3.Dot(distance, edgeDir);
            if (dotpro <= 0.0f)
            {
                // Start projects before the first edge vertex; test that vertex.
                if (distance.LengthSquared() <= sphereRadius * sphereRadius)
                {
                    intersection = edgeV0;
                    return true;
                }

                // edgeV0 is outside the sphere.
                return false;
            }

            float t = Vector3.Dot(edgeDir, edgeDir);

            if (t <= dotpro)
            {
                // Then the point is closer to the end vertex (edgeV0 + edgeDir) than our edge vertex edgeV0.
                // Find end vertex:
                Vector3 endVert = edgeV0 + edgeDir;

                // Just perform point within distance check.
                if ((start - endVert).LengthSquared() <= sphereRadius * sphereRadius)
                {
                    intersection = endVert;
                    return true;
                }

                // End vertex is outside the sphere.
                return false;
            }

            // p lies strictly between 0 and 1 here. With edgeV0 at the origin, edgeDir=(2,0,0) and
            // start=(1,0.5,0): dotpro=2, t=4, p=0.5, intersection=(1,0,0), squared distance 0.25.
            float p =  dotpro / t;
            intersection = edgeV0 + (p * edgeDir);

            float depthSqr = 0;
            Vector3.DistanceSquared(ref start, ref intersection, out depthSqr); // depth^2

            return (depthSqr <= sphereRadius * sphereRadius); // depth^2 <= radius^2
        }

        /// <summary>
        /// Strict: a point exactly on an edge line counts as outside.
        /// </summary>
        private bool PointInTriangle(ref Vector3 pt)
        {
            // If point is off an edge normal, it's not in the triangle.
            Vector3 distance = pt - verts[0];

            float test;
            Vector3.Dot(ref distance, ref edgeNormals[0], out test);
            if (test >= 0.0f)
            {
                return false;
            }

            distance = pt - verts[1];
            Vector3.Dot(ref distance, ref edgeNormals[1], out test);
            if (test >= 0.0f)
            {
                return false;
            }

            distance = pt - verts[2];
            Vector3.Dot(ref distance, ref edgeNormals[2], out test);
            if (test >= 0.0f)
            {
                return false;
            }

            return true; // Point is inside triangle.
        }

    }
}
