using System;
using System.Reflection;
using Chaos;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WindowsGame1;

namespace ChaosExample
{
  /// <summary>
  /// Drives ChaosGame with a Game1 and prints the split screen it sets up.
  /// </summary>
  public static class Program
  {
    static void Main()
    {
      using (Game1 game = new Game1())
      {
        ChaosScreen screen = Start(game);
        foreach (Viewport view in new[] { screen.p1View, screen.p2View, screen.p3View, screen.p4View })
          Console.WriteLine("viewport {0}x{1} at ({2},{3})", view.Width, view.Height, view.X, view.Y);
        Console.WriteLine("audio engine, wave bank and sound bank open: {0}, {1}, {2}",
          !screen.audioEngine.IsDisposed, screen.waveBank.IsPrepared, !screen.soundBank.IsDisposed);
      }
    }

    /// <summary>
    /// The owning game's part: ChaosGame's device manager becomes the game's one manager, the
    /// device is created at the back buffer size Game1 asks for, and the screen is set up under
    /// the folder Game1 loads its content from.
    /// </summary>
    public static ChaosScreen Start(Game1 game)
    {
      GraphicsDeviceManager gameGraphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
      game.Services.RemoveService(typeof(IGraphicsDeviceManager));
      game.Services.RemoveService(typeof(IGraphicsDeviceService));
      typeof(Game).GetField("_graphicsDeviceManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, null);

      ChaosScreen screen = new ChaosGame(game).myScreen;
      screen.graphics.PreferredBackBufferWidth = gameGraphics.PreferredBackBufferWidth;
      screen.graphics.PreferredBackBufferHeight = gameGraphics.PreferredBackBufferHeight;
      ((IGraphicsDeviceManager)screen.graphics).CreateDevice();
      screen.Initialize("Content");
      return screen;
    }
  }
}
