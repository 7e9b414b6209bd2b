using System;
using System.Reflection;
using GamePadHook;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using WindowsGame1;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsGame1.Tests
{
  /// <summary>
  /// Runs a real Game1 one update at a time, fed pad states through the stand-in gamepad.
  /// </summary>
  class SteppedGame : Game1
  {
    Func<int, Game1, string> step;
    int frame = -1;
    bool attached;

    /// <summary>
    /// step(i, game) is called after i updates of the game and returns the pad state for the next
    /// one, or null to stop. The game is not disposed: a second SDL game in a process that
    /// disposed one crashes.
    /// </summary>
    public static void Play(Func<int, Game1, string> step)
    {
      SteppedGame game = new SteppedGame();
      game.step = step;
      game.IsFixedTimeStep = false;
      game.Run();
      VirtualPad.Detach();
    }

    public static T Get<T>(Game1 game, string field)
    {
      return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
    }

    protected override void Update(GameTime gameTime)
    {
      if (frame < 0)
      {
        if (!attached)
          VirtualPad.Attach();
        attached = true;
        if (!GamePad.GetState(PlayerIndex.One).IsConnected)
          return;
        frame = 0;
      }
      else
      {
        base.Update(gameTime);
        frame++;
      }
      string pad = step(frame, this);
      if (pad == null)
        Exit();
      else
        VirtualPad.Set(pad);
    }
  }
}
