/*
 * Loads a colour-keyed frame and a fill colour into one texture pool, builds a stretched backdrop
 * sprite and a nine-piece Border on one XSpriteManager, and prints each texture size and piece
 * rectangle. The pool is Reset on the device before any lookup, since GetTexture returns null
 * until then. Every frame draws the manager's sprites; the sixtieth deletes the border and exits.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAExtras;

namespace BorderExample
{
    /// <summary>
    /// Builds a Border from a colour-keyed PNG through an XSpriteManager, moves and resizes it,
    /// draws it over a solid-colour backdrop for a few frames, then deletes it and exits.
    /// </summary>
    public class BorderExample : Game
    {
        /// <summary>
        /// Border registers its pieces with the manager under the border's name plus these
        /// suffixes, such as border_tl.
        /// </summary>
        private static readonly string[] s_aPieces = { "_tl", "_t", "_tr", "_l", "_c", "_r", "_bl", "_b", "_br" };

        private TexturePool m_pool;
        private XSpriteManager m_mgr;
        private Border m_border;
        private SpriteBatch m_sb;
        private int m_cFrames;

        public BorderExample()
        {
            // The manager adds itself to the game's services, so no field needs to keep it.
            new GraphicsDeviceManager(this);
        }

        protected override void LoadContent()
        {
            // The frame is white with a magenta middle, which the colour key makes transparent.
            m_pool = new TexturePool();
            m_pool.AddTexture("frame", Path.Combine(AppContext.BaseDirectory, "frame.png"), 24, 24, new Color(255, 0, 255));
            m_pool.AddTexture("backdrop", Color.SteelBlue);
            m_pool.Reset(GraphicsDevice);
            m_sb = new SpriteBatch(GraphicsDevice);

            m_mgr = new XSpriteManager(m_pool);
            // One texel of the fill texture, stretched to 400x240 by Width and Height, since
            // XSprite draws to its destination size.
            XSprite backdrop = m_mgr.AddSprite("backdrop", "backdrop", 0, 0, 1, 1);
            backdrop.SetPosition(40, 40);
            backdrop.Width = 400;
            backdrop.Height = 240;

            Border.CreationParameters bcp = new Border.CreationParameters();
            bcp.strTexName = "frame";
            bcp.SetLocation(0, 0);
            bcp.SetSize(24, 24);
            bcp.SetEdges(8, 8, 8, 8);
            m_border = new Border(m_mgr, "border", bcp);
            m_border.SetPosition(100, 80);
            // SetDestRect sets the corner and size together, so the pieces follow this 280x160
            // rect.
            m_border.SetDestRect(100, 80, 280, 160);

            foreach (string strTex in new[] { "frame", "backdrop" })
            {
                Texture2D tex = m_pool.GetTexture(strTex);
                Console.WriteLine("texture {0}: {1}x{2}", strTex, tex.Width, tex.Height);
            }
            foreach (string strSuffix in s_aPieces)
            {
                Rectangle rc = m_mgr.GetSprite("border" + strSuffix).DestRect;
                Console.WriteLine("border{0}: {1}x{2} at ({3},{4})", strSuffix, rc.Width, rc.Height, rc.X, rc.Y);
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // Deferred mode draws in call order, which is the manager's add order, so the backdrop
            // lies under the border.
            m_sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            m_mgr.Draw(m_sb);
            m_sb.End();

            if (++m_cFrames == 60)
            {
                m_border.Delete();
                Console.WriteLine("border deleted: {0}", m_mgr.GetSprite("border_c") == null);
                Exit();
            }
        }

        static void Main()
        {
            using (BorderExample game = new BorderExample())
            {
                game.Run();
            }
        }
    }
}
