using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras
{
    /// <summary>
    /// A rectangle cut from a named texture of the manager's pool, drawn stretched to its
    /// destination size.
    /// </summary>
    public class XSprite : XSpriteBase
    {
        private string m_strTexName;

        // position w/in the texture (in texture pixels)
        private int m_pxSrcX;
        private int m_pxSrcY;

        /// <summary>
        /// The destination starts at the source size, so the sprite first draws unstretched.
        /// </summary>
        public XSprite(XSpriteManager mgr, string strName, string strTexName, int pxX, int pxY, int pxWidth, int pxHeight)
            : base(mgr, strName)
        {
            m_strTexName = strTexName;
            m_pxSrcX = pxX;
            m_pxSrcY = pxY;
            m_pxSrcWidth = pxWidth;
            m_pxSrcHeight = pxHeight;
            m_pxDstWidth = pxWidth;
            m_pxDstHeight = pxHeight;
        }

        /// <summary>
        /// Drawn width in screen pixels.
        /// </summary>
        public int Width
        {
            get { return m_pxDstWidth; }
            set { m_pxDstWidth = value; }
        }

        /// <summary>
        /// Drawn height in screen pixels.
        /// </summary>
        public int Height
        {
            get { return m_pxDstHeight; }
            set { m_pxDstHeight = value; }
        }

        public override void Draw(SpriteBatch sb)
        {
            Texture2D tex = m_mgr.Textures.GetTexture(m_strTexName);
            sb.Draw(tex, DestRect, new Rectangle(m_pxSrcX, m_pxSrcY, m_pxSrcWidth, m_pxSrcHeight), m_cTint,
                0.0f, new Vector2(m_pxOriginX, m_pxOriginY), SpriteEffects.None, m_fpDepth);
        }
    }
}
