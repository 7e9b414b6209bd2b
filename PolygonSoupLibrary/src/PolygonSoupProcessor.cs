/*
 * Walks an imported scene tree depth-first from Process and turns every mesh's indexed geometry
 * into world-space triangles appended to one shared soup. A parent node's triangles come before
 * those of its children.
 */
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using System;

namespace PolygonSoupLibrary
{
  [ContentProcessor(DisplayName = "Polygon soup - PolygonSoupLibrary")]
  class PolygonSoupProcessor : ContentProcessor<NodeContent, PolygonSoup>
  {
    public override PolygonSoup Process(NodeContent input, ContentProcessorContext context)
    {
      PolygonSoup soup = new PolygonSoup();
      
      ParseNode(input, soup);

      return soup;
    }

    private void ParseNode(NodeContent node, PolygonSoup soup)
    {
      // Geometry can only be in MeshContent type objects and not NodeContents
      if (node is MeshContent)
      {
        ParseSingleNode(node as MeshContent, soup);
      }

      for (int i = 0; i < node.Children.Count; ++i)
      {
        ParseNode(node.Children[i], soup);
      }
    }

    private void ParseSingleNode(MeshContent mesh, PolygonSoup soup)
    {
      for (int j = 0; j < mesh.Geometry.Count; ++j)
      {
        GeometryContent geometry = mesh.Geometry[j];
        for (int i = 0; i < geometry.Indices.Count; i += 3)
        {
          // Each group of three indices is one triangle: an index picks a vertex, and that
          // vertex's position index picks the point in mesh.Positions.
          Microsoft.Xna.Framework.Vector3 pointA = mesh.Positions[geometry.Vertices.PositionIndices[geometry.Indices[i]]];
          Microsoft.Xna.Framework.Vector3 pointB = mesh.Positions[geometry.Vertices.PositionIndices[geometry.Indices[i + 1]]];
          Microsoft.Xna.Framework.Vector3 pointC = mesh.Positions[geometry.Vertices.PositionIndices[geometry.Indices[i + 2]]];

          // AbsoluteTransform includes the ancestors' transforms, so points from every mesh end up
          // in the root's space.
          pointA = Microsoft.Xna.Framework.Vector3.Transform(pointA, mesh.AbsoluteTransform);
          pointB = Microsoft.Xna.Framework.Vector3.Transform(pointB, mesh.AbsoluteTransform);
          pointC = Microsoft.Xna.Framework.Vector3.Transform(pointC, mesh.AbsoluteTransform);

          Microsoft.Xna.Framework.Vector3 AB = pointB - pointA;
          Microsoft.Xna.Framework.Vector3 AC = pointC - pointA;
                    
          AB.Normalize();
          AC.Normalize();

          // Crossing AC with AB sets which side the normal faces: A=(0,0,0), B=(1,0,0), C=(0,1,0)
          // gives (0,0,-1).
          Microsoft.Xna.Framework.Vector3 normal = Microsoft.Xna.Framework.Vector3.Cross(AC, AB);

          normal.Normalize();

          PolygonSoup.Triangle triangle = new PolygonSoup.Triangle(pointA, pointB, pointC, normal);
          soup.triangles.Add(triangle);
        }
      }
    }
  }
}
