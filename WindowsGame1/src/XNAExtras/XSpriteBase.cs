using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras
{
    /// <summary>
    /// The kinds of sprite a manager can hold.
    /// </summary>
    public enum SpriteType
    {
        Sprite,
        Border
    }

    /// <summary>
    /// Geometry, depth and tint shared by every sprite. A sprite registers itself with its manager
    /// under its name when it is created, and the manager draws it from then on.
    /// </summary>
    public abstract class XSpriteBase
    {
        protected XSpriteManager m_mgr;
        protected string m_strName;
        protected SpriteType m_eType;

        // size of the source rect (in texture pixels)
        protected int m_pxSrcWidth;
        protected int m_pxSrcHeight;

        // destination rect (in screen pixels)
        protected int m_pxDstX;
        protected int m_pxDstY;
        protected int m_pxDstWidth;
        protected int m_pxDstHeight;

        protected int m_pxOriginX;
        protected int m_pxOriginY;

        protected float m_fpDepth;
        protected Color m_cTint = Color.White;

        public XSpriteBase(XSpriteManager mgr, string strName)
        {
            m_mgr = mgr;
            m_strName = strName;
            m_eType = SpriteType.Sprite;
            m_mgr.AddSprite(this);
        }

        public string Name
        {
            get { return m_strName; }
        }

        /// <summary>
        /// Where the sprite is drawn, before its origin is applied.
        /// </summary>
        public Rectangle DestRect
        {
            get { return new Rectangle(m_pxDstX, m_pxDstY, m_pxDstWidth, m_pxDstHeight); }
        }

        /// <summary>
        /// Removes the sprite from its manager, so it is no longer drawn.
        /// </summary>
        public virtual void Delete()
        {
            m_mgr.RemoveSprite(m_strName);
        }

        public virtual void SetOrigin(int pxX, int pxY)
        {
            m_pxOriginX = pxX;
            m_pxOriginY = pxY;
        }

        public virtual void SetPosition(int pxX, int pxY)
        {
            m_pxDstX = pxX;
            m_pxDstY = pxY;
        }

        public virtual void OffsetPosition(int pxDx, int pxDy)
        {
            m_pxDstX += pxDx;
            m_pxDstY += pxDy;
        }

        public virtual void SetDestRect(int pxX, int pxY, int pxWidth, int pxHeight)
        {
            m_pxDstX = pxX;
            m_pxDstY = pxY;
            m_pxDstWidth = pxWidth;
            m_pxDstHeight = pxHeight;
        }

        /// <summary>
        /// 0 is the front and 1 the back, as SpriteBatch layers them.
        /// </summary>
        public virtual void SetDepth(float fpDepth)
        {
            m_fpDepth = fpDepth;
        }

        /// <summary>
        /// The tint keeps the sprite's current alpha.
        /// </summary>
        public virtual void SetColorTint(Color cTint)
        {
            m_cTint = new Color(cTint.R, cTint.G, cTint.B, m_cTint.A);
        }

        public virtual void SetAlpha(byte alpha)
        {
            m_cTint.A = alpha;
        }

        public abstract void Draw(SpriteBatch sb);
    }
}
