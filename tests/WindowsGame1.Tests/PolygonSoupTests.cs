/*
 * Checks the build-time step that turns a model into a flat list of world-space triangles, and the
 * sphere-against-triangle test and closest-hit merge used on those triangles. The processor test
 * builds a tiny scaled and translated quad in memory. The collision tests use one fixed floor
 * triangle with a unit sphere.
 */
using Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using PolygonSoupLibrary;
using Xunit;

namespace WindowsGame1.Tests
{
  using PolygonSoup = PolygonSoupLibrary.PolygonSoup;

  public class PolygonSoupTests
  {
    [Fact]
    public void ProcessorFlattensMeshesIntoWorldSpaceTrianglesWithUnitNormals()
    {
      MeshBuilder builder = MeshBuilder.StartMesh("floor");
      builder.CreatePosition(0, 0, 0);
      builder.CreatePosition(1, 0, 0);
      builder.CreatePosition(0, 0, 1);
      builder.CreatePosition(1, 0, 1);
      foreach (int i in new[] { 0, 2, 1, 1, 2, 3 })
        builder.AddTriangleVertex(i);
      MeshContent mesh = builder.FinishMesh();
      // The mesh's scale of 2 and its parent's lift of 10 are applied together, so the local
      // corner (1,0,0) lands at (2,10,0).
      mesh.Transform = Matrix.CreateScale(2);
      NodeContent root = new NodeContent();
      root.Transform = Matrix.CreateTranslation(0, 10, 0);
      root.Children.Add(mesh);

      PolygonSoup soup = new PolygonSoupProcessor().Process(root, null);

      Assert.Equal(2, soup.triangles.Count);
      PolygonSoup.Triangle second = soup.triangles[1];
      Assert.Equal(new Vector3(2, 10, 0), second.a);
      Assert.Equal(new Vector3(0, 10, 2), second.b);
      // For the second triangle, C-A is (0,0,2) and B-A is (-2,0,2). Their cross product is
      // (0,-4,0), which normalises to Down.
      Assert.Equal(new Vector3(2, 10, 2), second.c);
      // (C-A) x (B-A), made unit length.
      Assert.True(Vector3.Distance(Vector3.Down, soup.triangles[0].normal) < 1e-6f);
      Assert.True(Vector3.Distance(Vector3.Down, second.normal) < 1e-6f);
    }

    /// <summary>
    /// This is a right triangle in the y=0 plane with legs of 4 along x and z, facing up.
    /// </summary>
    static readonly PolygonSoup.Triangle Floor = new PolygonSoup.Triangle(
      new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 0, 4), Vector3.Up);

    static CollisionResult Test(Vector3 centre)
    {
      CollisionResult result = CollisionResult.CreateNoHit();
      new CollisionTriangle(Floor).TestSphereCollision(ref centre, 1, ref result);
      return result;
    }

    [Fact]
    public void SphereHitsTheFaceOrAnEdgeButNotFromBehindOrAfar()
    {
      CollisionResult face = Test(new Vector3(1, 0.5f, 1));
      Assert.True(face.hasHit);
      Assert.Equal(new Vector3(1, 0, 1), face.location);
      Assert.Equal(0.25f, face.distanceSqr, 4);
      Assert.Equal(Vector3.Up, face.normal);

      // Half a unit outside the z=0 edge and half a unit up, the closest point is (1,0,0), at a
      // squared distance of 0.25 + 0.25 = 0.5.
      CollisionResult edge = Test(new Vector3(1, 0.5f, -0.5f));
      Assert.True(edge.hasHit);
      Assert.Equal(new Vector3(1, 0, 0), edge.location);
      Assert.Equal(0.5f, edge.distanceSqr, 4);

      // These misses are: a centre under the face, a centre 1.5 above it (beyond the radius of 1),
      // and a centre whose squared distance to the nearest edge is 0.25 + 2.25 = 2.5.
      Assert.False(Test(new Vector3(1, -0.5f, 1)).hasHit);
      Assert.False(Test(new Vector3(1, 1.5f, 1)).hasHit);
      Assert.False(Test(new Vector3(1, 0.5f, -1.5f)).hasHit);
    }

    static CollisionResult Hit(float distanceSqr, float x)
    {
      CollisionResult r = CollisionResult.CreateNoHit();
      r.hasHit = true;
      r.distanceSqr = distanceSqr;
      r.location = new Vector3(x, 0, 0);
      return r;
    }

    [Fact]
    public void KeepClosestTakesTheFirstHitThenOnlyCloserOnes()
    {
      CollisionResult result = CollisionResult.CreateNoHit();
      result.KeepClosest(Hit(0.5f, 1));
      Assert.Equal(1, result.location.X);
      result.KeepClosest(Hit(0.25f, 2));
      Assert.Equal(2, result.location.X);
      // An equally close hit at x=3 and a no-hit both leave the stored hit at x=2, so only
      // strictly closer hits replace it.
      result.KeepClosest(Hit(0.25f, 3));
      result.KeepClosest(CollisionResult.CreateNoHit());
      Assert.True(result.hasHit);
      Assert.Equal(2, result.location.X);
    }
  }
}
