/*
 * Runs end-to-end checks on a real game: content loading, the byte-to-vertex converter,
 * bitmap-font wrapping, flight physics, bouncing off the level soup, and firing. Each test drives
 * the game through SteppedGame.Play. Its callback gets the update count and the game, and returns
 * the next pad state, or null to end the run. Private game fields are read back by name through
 * reflection, so renaming one breaks these tests when they run rather than when they compile.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNAExtras;
using Xunit;

namespace WindowsGame1.Tests
{
  /// <summary>
  /// Each test runs a real Game1, as Program starts it, under Xvfb.
  /// </summary>
  public class GameTests
  {
    static T Get<T>(Game1 game, string field)
    {
      return SteppedGame.Get<T>(game, field);
    }

    /// <summary>
    /// Returning null on the first call ends the run. The check therefore sees the game after its
    /// content has loaded but before its own Update logic has run.
    /// </summary>
    static void Once(Action<Game1> check)
    {
      SteppedGame.Play((i, game) => { check(game); return null; });
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
      // A distance under 0.001 counts as equal, which is loose enough for the six-decimal
      // constants the physics tests expect.
      Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void StartLoadsTheLevelSoupTheEffectAndTheSounds()
    {
      Once(game =>
      {
        PolygonSoupLibrary.PolygonSoup soup = Get<PolygonSoupLibrary.PolygonSoup>(game, "levelSoup");
        // The level is two triangles facing straight up, and one of their corners lies 100000
        // units out, so the floor spans any distance the tests fly.
        Assert.Equal(2, soup.triangles.Count);
        Assert.All(soup.triangles, t => Near(Vector3.Up, t.normal));
        Assert.Contains(soup.triangles, t => t.a == new Vector3(-100000, 0, 100000));

        Effect effect = Get<Model>(game, "myModel").Meshes[0].MeshParts[0].Effect;
        Assert.NotNull(effect.Techniques["Default"]);
        foreach (string name in new[] { "g_TopTexture", "g_SpecularTexture", "g_NormalTexture" })
          Assert.Equal(EffectParameterClass.Object, effect.Parameters[name].ParameterClass);
        foreach (string name in new[] { "g_UseParallax", "g_NormalEnable", "g_TopDiffuseEnable", "g_SpecularEnable" })
          Assert.Equal(EffectParameterType.Bool, effect.Parameters[name].ParameterType);
        foreach (string name in new[] { "k_a", "g_LightPos" })
          Assert.Equal(EffectParameterClass.Vector, effect.Parameters[name].ParameterClass);
        foreach (string name in new[] { "WorldI", "ViewI", "WorldViewProj" })
          Assert.Equal(EffectParameterClass.Matrix, effect.Parameters[name].ParameterClass);

        SoundBank soundBank = Get<SoundBank>(game, "soundBank");
        // Each cue must report playing right after Play, which proves the sound and wave banks
        // were loaded together.
        foreach (string name in new[] { "engine_loop", "fire", "crash" })
        {
          Cue cue = soundBank.GetCue(name);
          cue.Play();
          Assert.True(cue.IsPlaying, name);
        }
      });
    }

    [Fact]
    public void ConvertReadsWholeVerticesBackAndDropsTrailingBytes()
    {
      Once(game =>
      {
        List<byte> data = new List<byte>();
        foreach (float f in new[] { 1f, 2f, 3f, -4f, 5f, 6.5f })
          data.AddRange(BitConverter.GetBytes(f));
        // That is 24 bytes of floats plus 3 stray bytes, 27 in all. With a 12-byte stride this
        // makes two whole vertices and a 3-byte tail that cannot form a third.
        data.AddRange(new byte[] { 7, 7, 7 });

        Vector3[] vertices = Game1.Convert<Vector3>(data.ToArray(), 12, game.GraphicsDevice);

        Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(-4, 5, 6.5f) }, vertices);
      });
    }

    [Fact]
    public void TextBoxDrawsGlyphsFromTheCornerAndWrapsAtTheRightEdge()
    {
      Once(game =>
      {
        GraphicsDevice device = game.GraphicsDevice;
        BitmapFont font = new BitmapFont(new ContentManager(game.Services), "Content\\comic.xml");
        font.Reset(device);
        // The text is drawn into an off-screen 64 by 64 target so the pixels can be read back.
        RenderTarget2D target = new RenderTarget2D(device, 64, 64);
        device.SetRenderTarget(target);
        device.Clear(Color.White);
        // Eight-pixel glyphs: five fit in 40 pixels, so "12.5," "-3E-0" "5".
        font.TextBox(new Rectangle(10, 20, 40, 80), Color.Black, "12.5,-3E-05");
        device.SetRenderTarget(null);
        Color[] pixels = new Color[64 * 64];
        target.GetData(pixels);
        // GetData fills the array row by row, so pixel (x, y) sits at y * 64 + x.
        Func<int, int, Color> at = (x, y) => pixels[y * 64 + x];

        // Each black probe sits on an outermost pixel the three rows should cover, and each white
        // probe sits one pixel outside them. Together they pin the start corner, the 40-pixel wrap
        // and the lone last glyph.
        Assert.Equal(Color.Black, at(10, 20));
        Assert.Equal(Color.Black, at(49, 43));
        Assert.Equal(Color.Black, at(17, 55));
        Assert.Equal(Color.White, at(9, 20));
        Assert.Equal(Color.White, at(10, 19));
        Assert.Equal(Color.White, at(50, 20));
        Assert.Equal(Color.White, at(18, 44));
        Assert.Equal(Color.White, at(10, 56));
      });
    }

    [Fact]
    public void ThrustFollowsTheFacingGravityPullsDragSlowsAndAResets()
    {
      SteppedGame.Play((i, game) =>
      {
        Vector3 position = Get<Vector3>(game, "modelPosition");
        Vector3 velocity = Get<Vector3>(game, "modelVelocity");
        // i is the number of updates done so far, and the returned pad applies to the next update.
        // Updates 1 to 3 turn and thrust, and update 4 gets A.
        switch (i)
        {
          case 0: return "rt=1 lx=1";
          case 3: return "a";
          case 4:
            // One update after the A reset, the velocity is -3.92, which is the -4 gravity step
            // times the 0.98 factor the bounce test also uses.
            Near(new Vector3(0, 996, 0), position);
            Near(new Vector3(0, -3.92f, 0), velocity);
            return "rt=1 lx=1";
          case 5:
            // Turned by 0.07, then thrust of 10 along the new facing; full trigger cancels gravity.
            Near(new Vector3(0.699428f, 992.08f, -9.975510f), position);
            Near(new Vector3(0.685439f, -3.8416f, -9.776000f), velocity);
            return "";
          case 6:
            // With the pad released, x goes from 0.699428 plus 0.685439 to 1.384867, so the
            // position moves by the previous velocity. The new velocity is 0.98 times (old
            // velocity plus gravity of -4), so y is 0.98 times -7.8416, which gives -7.684768.
            Near(new Vector3(1.384867f, 984.2384f, -19.751510f), position);
            Near(new Vector3(0.671730f, -7.684768f, -9.580480f), velocity);
            return null;
          default: return "rt=1 lx=1";
        }
      });
    }

    [Fact]
    public void TheCraftBouncesOffTheLevelSoup()
    {
      Vector3 before = Vector3.Zero, speed = Vector3.Zero;
      bool bounced = false, edgeHit = false;
      SteppedGame.Play((i, game) =>
      {
        Vector3 position = Get<Vector3>(game, "modelPosition");
        Vector3 velocity = Get<Vector3>(game, "modelVelocity");
        // The first update whose velocity points upward is the bounce. before and speed still hold
        // the state from the update before it.
        if (i > 1 && velocity.Y > 0)
        {
          // Pushed out along the floor's normal by the L1 speed, the velocity mirrored.
          Vector3 fall = speed + new Vector3(0, -4, 0);
          Near(before + fall + Vector3.Up * (Math.Abs(fall.X) + Math.Abs(fall.Y) + Math.Abs(fall.Z)), position);
          Near(0.98f * new Vector3(fall.X, -fall.Y, fall.Z), velocity);
          bounced = true;
          return null;
        }
        before = position;
        speed = velocity;
        // A sphere of radius 2 whose centre is 1.8 from an edge of the triangle, off its face.
        if (i == 0)
          edgeHit = game.VertexInTriangle(new Vector3(2, 1, -1.5f), Vector3.Zero, new Vector3(4, 0, 0), new Vector3(0, 0, 4), 2, Vector3.Up);
        // The first update resets with A. Then the craft falls with the pad released for up to 300
        // updates; if no bounce happens by then, bounced stays false and the test fails.
        return i == 0 ? "a" : i < 300 ? "" : null;
      });
      Assert.True(bounced);
      Assert.True(edgeHit);
    }

    [Fact]
    public void FiringWaitsTwentyOneUpdatesAndProjectilesAreDroppedAfterTheirLife()
    {
      List<int> counts = new List<int>();
      Cue fire = null;
      SteppedGame.Play((i, game) =>
      {
        // counts[i] is the number of live projectiles after i updates.
        counts.Add(Get<List<Game1.projectile>>(game, "ProjList").Count);
        if (i == 0)
        {
          fire = Get<SoundBank>(game, "soundBank").GetCue("fire");
          fire.Play();
        }
        // Past the end of the 0.1 s placeholder wave, so the next update sees it stopped.
        if (i == 1059)
          Thread.Sleep(200);
        // RB is held for updates 1 to 42. The assertions below expect a shot at update 21 and
        // another at update 42. They also expect the first shot to survive past update 1010 and be
        // gone by 1030, and both to be gone by 1060.
        return i < 42 ? "rb" : i < 1060 ? "" : null;
      });
      Assert.Equal(0, counts[20]);
      Assert.Equal(1, counts[21]);
      Assert.Equal(1, counts[41]);
      Assert.Equal(2, counts[42]);
      Assert.Equal(2, counts[1010]);
      Assert.Equal(1, counts[1030]);
      Assert.Equal(0, counts[1060]);
      Assert.True(fire.IsStopped);
    }
  }
}
