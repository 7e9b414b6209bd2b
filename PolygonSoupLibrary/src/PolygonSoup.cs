/*
 * Holds a flat list of triangles, each storing three corner points and a face normal, which the
 * content processor fills by adding to the public list directly. The list starts empty, and a
 * triangle's normal is stored as given, not computed here.
 */
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using System.Collections.Generic;

namespace PolygonSoupLibrary
{
    public class PolygonSoup
    {
        public class Triangle
        {
            public Microsoft.Xna.Framework.Vector3 a, b, c, normal;

            /// <summary>
            /// Leaves all four vectors at zero.
            /// </summary>
            public Triangle()
            {

            }

            public Triangle(Microsoft.Xna.Framework.Vector3 a, Microsoft.Xna.Framework.Vector3 b, Microsoft.Xna.Framework.Vector3 c, Microsoft.Xna.Framework.Vector3 normal)
            {
                this.a = a;
                this.b = b;
                this.c = c;
                this.normal = normal;
            }
        }

        public List<Triangle> triangles;


        public PolygonSoup()
        {
            triangles = new List<Triangle>();
        }
    }
}
