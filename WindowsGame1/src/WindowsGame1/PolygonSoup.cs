/*
 * Holds a level's collision geometry as a growable list of triangles, each storing three corner
 * vertices and a separate normal; the constructor starts the list empty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace WindowsGame1
{
    public class PolygonSoup
    {
        public List<Triangle> triangles;

        public PolygonSoup()
        {
            // Constructor; make the list...
            triangles = new List<Triangle>();
        }

        /// <summary>
        /// The normal is stored as given rather than computed from a, b and c.
        /// </summary>
        public class Triangle
        {
            public Vector3 a;
            public Vector3 b;
            public Vector3 c;
            public Vector3 normal;

            public Triangle()
            {
            }

            public Triangle(Vector3 a, Vector3 b, Vector3 c, Vector3 normal)
            {
                this.a = a;
                this.b = b;
                this.c = c;
                this.normal = normal;
            }
        }
    }
}
