/*
 * Sets up shared graphics and audio for a four-player split screen. ChaosGame only builds a
 * ChaosScreen, whose constructor attaches a GraphicsDeviceManager to the game. The device that
 * manager creates must exist before Initialize runs, because Initialize reads its viewport.
 * Initialize then splits that viewport into four equal quadrant viewports and loads the XACT audio
 * engine, wave bank and sound bank from the content root.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using WindowsGame1;

namespace Chaos
{
    public class ChaosGame
    {
        public ChaosScreen myScreen;

        public ChaosGame(Game1 game)
        {
            myScreen = new ChaosScreen(game);
        }
    }

    public class ChaosScreen
    {
        public GraphicsDeviceManager graphics;
        public AudioEngine audioEngine;
        public WaveBank waveBank;
        public SoundBank soundBank;

        /// <summary>
        /// Each quadrant takes half the back-buffer viewport's width and height, truncated by
        /// integer division; for a 1280x720 viewport, p1 is at (0,0), p2 at (640,0), p3 at (0,360)
        /// and p4 at (640,360), each 640x360.
        /// </summary>
        public void Initialize(string ContentRoot)
        {
            // Viewport is a struct, but these are fields, so assigning members changes the stored
            // value in place.
            p1View.X = 0;
            p1View.Y = 0;
            p1View.Width = graphics.GraphicsDevice.Viewport.Width/2;
            p1View.Height = graphics.GraphicsDevice.Viewport.Height/2;
            p1View.MinDepth = graphics.GraphicsDevice.Viewport.MinDepth;
            p1View.MaxDepth = graphics.GraphicsDevice.Viewport.MaxDepth;

            p2View.X = p1View.Width;
            p2View.Y = 0;
            p2View.Width = graphics.GraphicsDevice.Viewport.Width/2;
            p2View.Height = graphics.GraphicsDevice.Viewport.Height/2;
            p2View.MinDepth = graphics.GraphicsDevice.Viewport.MinDepth;
            p2View.MaxDepth = graphics.GraphicsDevice.Viewport.MaxDepth;

            p3View.X = 0;
            p3View.Y = p1View.Height;
            p3View.Width = graphics.GraphicsDevice.Viewport.Width / 2;
            p3View.Height = graphics.GraphicsDevice.Viewport.Height / 2;
            p3View.MinDepth = graphics.GraphicsDevice.Viewport.MinDepth;
            p3View.MaxDepth = graphics.GraphicsDevice.Viewport.MaxDepth;

            p4View.X = p1View.Width;
            p4View.Y = p1View.Height;
            p4View.Width = graphics.GraphicsDevice.Viewport.Width/2;
            p4View.Height = graphics.GraphicsDevice.Viewport.Height / 2;
            p4View.MinDepth = graphics.GraphicsDevice.Viewport.MinDepth;
            p4View.MaxDepth = graphics.GraphicsDevice.Viewport.MaxDepth;

            // The wave bank and sound bank are both created against this engine, so the engine
            // must be constructed first.
            audioEngine = new AudioEngine(ContentRoot + "\\Sounds\\sounds.xgs");
            waveBank = new WaveBank(audioEngine, ContentRoot + "\\Sounds\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, ContentRoot + "\\Sounds\\Sound Bank.xsb");
        }

        public ChaosScreen(Game1 game)
        {
            // Creating the manager registers it with the game; its GraphicsDevice only exists once
            // the game has created it.
            graphics = new GraphicsDeviceManager(game);
        }

        /// <summary>
        /// These stay default-valued until Initialize fills them.
        /// </summary>
        public Viewport p1View = new Viewport();
        public Viewport p2View = new Viewport();
        public Viewport p3View = new Viewport();
        public Viewport p4View = new Viewport();
    }
}
