/*
 * Checks through xUnit that a Border lays out and removes its nine pieces, that TexturePool
 * refuses duplicates, loads only on Reset, applies a colour key and reloads ContentManager
 * textures, and that ChaosExample's Start splits the screen into four quarters.
 */
using System;
using System.IO;
using Chaos;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XNAExtras;
using Xunit;

namespace WindowsGame1.Tests
{
  public class ExtrasTests
  {
    [Fact]
    public void BorderLaysOutNinePiecesAroundTheDestinationAfterAMoveAndAResize()
    {
      XSpriteManager manager = new XSpriteManager(new TexturePool());
      Border.CreationParameters bcp = new Border.CreationParameters();
      bcp.strTexName = "frame";
      bcp.SetSize(24, 24);
      bcp.SetEdges(8, 8, 8, 8);
      // The origin insets the centre piece: dest rect (100,50,200,120) less 2 on each side and 3
      // top and bottom gives (102,53,196,114), and the 8-pixel edges wrap it, so the top-left
      // piece is (94,45).
      bcp.SetOrigin(2, 3);
      Border border = new Border(manager, "border", bcp);
      border.SetPosition(60, 10);
      // The move lands on (100,50), the same corner that SetDestRect gives next.
      border.OffsetPosition(40, 40);
      border.SetDestRect(100, 50, 200, 120);

      Func<string, Rectangle> piece = suffix => manager.GetSprite("border" + suffix).DestRect;
      Assert.Equal(new Rectangle(94, 45, 8, 8), piece("_tl"));
      Assert.Equal(new Rectangle(102, 45, 196, 8), piece("_t"));
      Assert.Equal(new Rectangle(298, 45, 8, 8), piece("_tr"));
      Assert.Equal(new Rectangle(94, 53, 8, 114), piece("_l"));
      Assert.Equal(new Rectangle(102, 53, 196, 114), piece("_c"));
      Assert.Equal(new Rectangle(298, 53, 8, 114), piece("_r"));
      Assert.Equal(new Rectangle(94, 167, 8, 8), piece("_bl"));
      Assert.Equal(new Rectangle(102, 167, 196, 8), piece("_b"));
      Assert.Equal(new Rectangle(298, 167, 8, 8), piece("_br"));

      border.Delete();
      Assert.Null(manager.GetSprite("border_c"));
    }

    [Fact]
    public void TexturePoolRefusesDuplicatesReportsSizesAndLoadsOnReset()
    {
      TexturePool pool = new TexturePool();
      pool.AddTexture("fill", Color.Red);
      // Assert.Throws checks the exact type, so the pool throws a plain Exception both for a
      // reused name and for the size of an unknown one, while GetTexture of an unknown name
      // returns null.
      Assert.Throws<Exception>(() => pool.AddTexture("fill", Color.Blue));
      Assert.Throws<Exception>(() => pool.GetTextureSize("none", out int w, out int h));
      Assert.Null(pool.GetTexture("none"));
      // Added but not loaded: nothing can be fetched before Reset.
      Assert.Null(pool.GetTexture("fill"));
      // Neither releases a texture that was never loaded.
      pool.Dispose();
      pool.AddTexture("gone", Color.Blue);
      pool.UnloadTexture("gone");
      Assert.False(pool.HasTexture("gone"));

      SteppedGame.Play((i, game) =>
      {
        // A file of a white and a magenta texel, loaded with magenta as the colour key.
        string file = Path.Combine(Path.GetTempPath(), "keyed.png");
        Texture2D source = new Texture2D(game.GraphicsDevice, 2, 1);
        source.SetData(new[] { Color.White, Color.Magenta });
        using (Stream stream = File.Create(file))
          source.SaveAsPng(stream, 2, 1);
        // The size given here is what GetTextureSize reports, 64x32, not the file's 2x1.
        pool.AddTexture("keyed", file, 64, 32, Color.Magenta);

        pool.Reset(game.GraphicsDevice);

        Color[] texels = new Color[2];
        pool.GetTexture("keyed").GetData(texels);
        // The magenta texel comes back as all-zero transparent.
        Assert.Equal(new[] { Color.White, Color.Transparent }, texels);
        Color[] fill = new Color[1];
        pool.GetTexture("fill").GetData(fill);
        Assert.Equal(Color.Red, fill[0]);
        pool.GetTextureSize("keyed", out int width, out int height);
        Assert.Equal((64, 32), (width, height));

        // Textures from a ContentManager come back live after Dispose and Reset, or after an unload.
        TexturePool content = new TexturePool(new ContentManager(game.Services));
        content.AddTexture("sheet", "Content\\comic.png", 8, 8);
        content.Reset(game.GraphicsDevice);
        content.Dispose();
        content.Reset(game.GraphicsDevice);
        Assert.False(content.GetTexture("sheet").IsDisposed);
        content.UnloadTexture("sheet");
        content.AddTexture("sheet", "Content\\comic.png", 8, 8);
        // No Reset comes between the re-add and this check, so a pool that already has a device
        // loads on add.
        Assert.False(content.GetTexture("sheet").IsDisposed);
        return null;
      });
    }

    [Fact]
    public void ChaosScreenSplitsTheBackBufferIntoQuarters()
    {
      // Four 640x360 quarters imply the 1280x720 back buffer that Start copies from Game1.
      ChaosScreen screen = ChaosExample.Program.Start(new Game1());

      Assert.Equal(new Rectangle(0, 0, 640, 360), screen.p1View.Bounds);
      Assert.Equal(new Rectangle(640, 0, 640, 360), screen.p2View.Bounds);
      Assert.Equal(new Rectangle(0, 360, 640, 360), screen.p3View.Bounds);
      Assert.Equal(new Rectangle(640, 360, 640, 360), screen.p4View.Bounds);
      Assert.NotNull(screen.soundBank.GetCue("engine_loop"));
    }
  }
}
