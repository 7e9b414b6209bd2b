using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras
{
    /// <summary>
    /// Holds sprites by name and draws them all, in the order they were added. Textures are
    /// looked up by name in the pool given.
    /// </summary>
    public class XSpriteManager
    {
        public XSpriteManager(TexturePool pool)
        {
            m_pool = pool;
            m_listSprites = new List<XSpriteBase>();
        }

        public TexturePool Textures
        {
            get { return m_pool; }
        }

        /// <summary>
        /// Creates a sprite from the rect (pxX, pxY, pxWidth, pxHeight) of the named texture.
        /// </summary>
        public XSprite AddSprite(string strName, string strTexName, int pxX, int pxY, int pxWidth, int pxHeight)
        {
            return new XSprite(this, strName, strTexName, pxX, pxY, pxWidth, pxHeight);
        }

        /// <summary>
        /// Called by every sprite as it is created.
        /// </summary>
        internal void AddSprite(XSpriteBase spr)
        {
            m_listSprites.Add(spr);
        }

        public void RemoveSprite(string strName)
        {
            m_listSprites.Remove(GetSprite(strName));
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public XSpriteBase GetSprite(string strName)
        {
            return m_listSprites.Find(delegate(XSpriteBase spr) { return spr.Name == strName; });
        }

        /// <summary>
        /// Calls Draw() of each sprite; the caller begins and ends the batch.
        /// </summary>
        public void Draw(SpriteBatch sb)
        {
            foreach (XSpriteBase spr in m_listSprites)
            {
                spr.Draw(sb);
            }
        }

        private TexturePool m_pool;
        private List<XSpriteBase> m_listSprites;
    }
}
