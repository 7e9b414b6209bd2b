/*
 * Draws a resizable nine-piece frame from one rectangle of a texture by splitting it into nine
 * sprites that are registered with the sprite manager, which draws them itself. The constructor
 * slices the source rectangle into corner, edge and center pieces using the fixed edge sizes in
 * CreationParameters, then calls OffsetPosition(0, 0) to lay them out. Each origin, position or
 * destination change goes to the base class first and then to UpdateBorderPieces, which places the
 * pieces around the destination rect and stretches only the edges and center. Depth, tint and
 * alpha are copied to every piece, and Delete removes the pieces from the manager.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras
{
    /// <summary>
    /// Border draws nothing itself; its nine pieces are separate sprites in the manager, so every
    /// visual setting has to be forwarded to them.
    /// </summary>
    public class Border : XSpriteBase
    {
        /// <summary>
        /// The border consists of 9 sprites, as follows:
        /// 
        ///     +---+---+---+
        ///     | 0 | 1 | 2 |
        ///     +---+---+---+
        ///     | 3 | 4 | 5 |
        ///     +---+---+---+
        ///     | 6 | 7 | 8 |
        ///     +---+---+---+
        /// </summary>
        private enum BorderPieces
        {
            TopLeft, Top, TopRight,
            Left, Center, Right,
            BottomLeft, Bottom, BottomRight,
            /// <summary>
            /// MAX is the piece count (9) and sizes the sprite array, so it must stay last.
            /// </summary>
            MAX
        }
        
        private string m_strTexName;

        // position w/in the texture (in texture pixels)
        private int m_pxLeft;
        private int m_pxTop;
        private int m_pxRight;
        private int m_pxBottom;

        /// <summary>
        /// These are the individual border pieces
        /// </summary>
        private XSprite[] m_aBorderSprites = new XSprite[(int)BorderPieces.MAX];
        /// <summary>
        /// Suffixes follow the BorderPieces order, so one enum value indexes both arrays; each
        /// piece is named the border name plus its suffix, and Delete removes pieces by that name.
        /// </summary>
        private string[] m_aBorderSuffix = new string[] {"_tl","_t","_tr","_l","_c","_r","_bl","_b","_br" };

        /// <summary>
        /// Border constructor 
        /// </summary>
        public Border(XSpriteManager mgr, string strName, CreationParameters bcp) : base(mgr, strName)
        {
            m_eType = SpriteType.Border;
            // Copy members
            m_strTexName = bcp.strTexName;
            // Source and destination sizes start equal, so the first layout shows the border at
            // its source size.
            m_pxSrcWidth = bcp.pxWidth;
            m_pxSrcHeight = bcp.pxHeight;
            m_pxDstWidth = bcp.pxWidth;
            m_pxDstHeight = bcp.pxHeight;

            m_pxLeft = bcp.pxLeft;
            m_pxTop = bcp.pxTop;
            m_pxRight = bcp.pxRight;
            m_pxBottom = bcp.pxBottom;

            m_pxOriginX = bcp.pxOriginX;
            m_pxOriginY = bcp.pxOriginY;

            // Calculate sources
            int pxSx0 = bcp.pxLocX; 
            // pxSx1 and pxSy1 start the right column and bottom row. Worked example: location
            // (10,20), size 30x40, edges 4,5,6,7 give column starts 10, 14, 34, row starts 20, 25,
            // 53 and a 20x28 center.
            int pxSx1 = bcp.pxLocX + bcp.pxWidth - bcp.pxRight; 
            int pxSy0 = bcp.pxLocY;
            int pxSy1 = bcp.pxLocY + bcp.pxHeight - bcp.pxBottom;
            int pxSx = bcp.pxLocX + bcp.pxLeft;
            int pxSy = bcp.pxLocY + bcp.pxTop;
            // The center is whatever remains after both edges, so it turns negative if the edges
            // are wider or taller than the rectangle.
            int pxSw = bcp.pxWidth - bcp.pxLeft - bcp.pxRight;
            int pxSh = bcp.pxHeight - bcp.pxTop - bcp.pxBottom;

            AddBorderSprite(BorderPieces.TopLeft,    pxSx0, pxSy0, bcp.pxLeft, bcp.pxTop);
            AddBorderSprite(BorderPieces.Top,        pxSx,  pxSy0,         pxSw, bcp.pxTop);
            AddBorderSprite(BorderPieces.TopRight,   pxSx1, pxSy0, bcp.pxRight, bcp.pxTop);  
   
            AddBorderSprite(BorderPieces.Left,       pxSx0, pxSy,   bcp.pxLeft,          pxSh);
            AddBorderSprite(BorderPieces.Center,     pxSx,  pxSy,           pxSw,          pxSh);
            AddBorderSprite(BorderPieces.Right,      pxSx1, pxSy,  bcp.pxRight,          pxSh);

            AddBorderSprite(BorderPieces.BottomLeft, pxSx0, pxSy1,  bcp.pxLeft, bcp.pxBottom);
            AddBorderSprite(BorderPieces.Bottom,     pxSx,  pxSy1,          pxSw, bcp.pxBottom);
            AddBorderSprite(BorderPieces.BottomRight,pxSx1, pxSy1, bcp.pxRight, bcp.pxBottom);

            // Runs only after all nine pieces exist, because the override lays out every piece
            // through UpdateBorderPieces; a zero offset keeps the position and just triggers the
            // first layout.
            OffsetPosition(0, 0);
        }

        private void AddBorderSprite(BorderPieces ePiece, int pxLeft, int pxTop, int pxWidth, int pxHeight)
        {
            // The manager returns the sprite it created; keeping it lets later layout and style
            // calls reach the piece directly.
            m_aBorderSprites[(int)ePiece] = m_mgr.AddSprite(m_strName + m_aBorderSuffix[(int)ePiece], m_strTexName, 
                pxLeft, pxTop,  pxWidth, pxHeight);

        }

      
        /// <summary>
        /// Remove our component sprites from manager.
        /// </summary>
        public override void Delete()
        {
            foreach (XSprite spr in m_aBorderSprites)
            {
                m_mgr.RemoveSprite(spr.Name);
            }
        }

        #region ISpriteBase Transitions
        /// <summary>
        /// Each transition applies the base change first, so the layout is computed from the
        /// updated origin, position and size.
        /// </summary>
        public override void SetOrigin(int pxX, int pxY)
        {
            base.SetOrigin(pxX, pxY);
            UpdateBorderPieces();
        }
        public override void SetPosition(int pxX, int pxY)
        {
            base.SetPosition(pxX, pxY);
            UpdateBorderPieces();
        }
        public override void OffsetPosition(int pxDx, int pxDy)
        {
            base.OffsetPosition(pxDx, pxDy);
            UpdateBorderPieces();
        }
        public override void SetDestRect(int pxX, int pxY, int pxWidth, int pxHeight)
        {
            base.SetDestRect(pxX, pxY, pxWidth, pxHeight);
            UpdateBorderPieces();
        }
        /// <summary>
        /// Depth, tint and alpha do not affect layout, so they are copied to each piece instead of
        /// rerunning UpdateBorderPieces.
        /// </summary>
        public override void SetDepth(float fpDepth)
        {
            base.SetDepth(fpDepth);
            foreach (XSprite spr in m_aBorderSprites)
            {
                spr.SetDepth(fpDepth);
            }
        }
        public override void SetColorTint(Color cTint)
        {
            base.SetColorTint(cTint);
            foreach (XSprite spr in m_aBorderSprites)
            {
                spr.SetColorTint(cTint);
            }
            
        }
        public override void SetAlpha(byte alpha)
        {
            base.SetAlpha(alpha);
            foreach (XSprite spr in m_aBorderSprites)
            {
                spr.SetAlpha(alpha);
            }
            
        }
        #endregion


        private void UpdateBorderPieces()
        {
            // Calculate destination positions and sizes using left, top, origin and dest rect
            int pxDLeft = m_pxDstX - m_pxLeft + m_pxOriginX; 
            int pxDCenter = m_pxDstX + m_pxOriginX; 
            int pxDRight = m_pxDstX + m_pxDstWidth - m_pxOriginX;

            int pxDTop = m_pxDstY - m_pxTop + m_pxOriginY;
            int pxDMiddle = m_pxDstY + m_pxOriginY;
            int pxDBottom = m_pxDstY + m_pxDstHeight - m_pxOriginY;

            // The origin is taken off both sides, so the pieces stay adjacent: pxDCenter + pxDw
            // equals pxDRight, and pxDLeft + m_pxLeft equals pxDCenter.
            int pxDw = m_pxDstWidth - m_pxOriginX - m_pxOriginX;
            int pxDh = m_pxDstHeight - m_pxOriginY - m_pxOriginY;

            // Update individual border pieces
            m_aBorderSprites[(int)BorderPieces.TopLeft].SetPosition(   pxDLeft,   pxDTop);
            m_aBorderSprites[(int)BorderPieces.Top].SetPosition(       pxDCenter, pxDTop);
            m_aBorderSprites[(int)BorderPieces.TopRight].SetPosition(  pxDRight,  pxDTop);

            m_aBorderSprites[(int)BorderPieces.Left].SetPosition(      pxDLeft,   pxDMiddle);
            m_aBorderSprites[(int)BorderPieces.Center].SetPosition(    pxDCenter, pxDMiddle);
            m_aBorderSprites[(int)BorderPieces.Right].SetPosition(     pxDRight,  pxDMiddle);

            m_aBorderSprites[(int)BorderPieces.BottomLeft].SetPosition(pxDLeft,   pxDBottom);
            m_aBorderSprites[(int)BorderPieces.Bottom].SetPosition(    pxDCenter, pxDBottom);
            m_aBorderSprites[(int)BorderPieces.BottomRight].SetPosition(pxDRight, pxDBottom);

            // Only the center and the edges along their stretched direction are resized; corners
            // keep their source size, top and bottom keep their source height, left and right keep
            // their source width.
            m_aBorderSprites[(int)BorderPieces.Top].Width = pxDw;
            m_aBorderSprites[(int)BorderPieces.Left].Height = pxDh;
            m_aBorderSprites[(int)BorderPieces.Center].Width  = pxDw;
            m_aBorderSprites[(int)BorderPieces.Center].Height = pxDh;
            m_aBorderSprites[(int)BorderPieces.Right].Height = pxDh;
            m_aBorderSprites[(int)BorderPieces.Bottom].Width  = pxDw;
        }




        /// <summary>
        /// XSpriteManager calls Draw() of each XSprite it contains,
        /// and our sprite pieces have already been drawn through the
        /// manager, so Draw() a no-op here
        /// </summary>
        public override void Draw(SpriteBatch sb)
        {
        }


        /// <summary>
        /// pxLoc and the size pick the rectangle in the texture, the edge sizes say how much of
        /// each side stays unstretched, and the origin insets the layout on both sides.
        /// </summary>
        public struct CreationParameters
        {
            public string strTexName;
            /// <summary>
            /// The rect of the source bitmap to use. 
            /// The width, height should match left+center+right and top+middle+bottom.
            /// </summary>
            public int pxLocX;
            public int pxLocY;
            public int pxWidth;
            public int pxHeight;

            /// <summary>
            /// The sizes that are fixed for each piece of the nine-piece border image.
            /// </summary>
            public int pxLeft;
            public int pxTop;
            public int pxRight;
            public int pxBottom;

            /// <summary>
            /// The origin for the sprite, within the source/dest rects
            /// Can be used rotate/scale around some Src-specific point.
            /// </summary>
            public int pxOriginX;
            public int pxOriginY;

            /// <summary>
            /// Helpers fill related fields together; as this is a struct, call them on a variable
            /// rather than on a copy.
            /// </summary>
            public void SetLocation(int pxX, int pxY) { pxLocX = pxX; pxLocY = pxY; }
            public void SetSize(int pxX, int pxY) { pxWidth = pxX; pxHeight = pxY; }
            public void SetEdges(int pxLeft, int pxTop, int pxRight, int pxBottom)
            { this.pxLeft = pxLeft; this.pxTop = pxTop; this.pxRight = pxRight; this.pxBottom = pxBottom; }
            public void SetOrigin(int pxX, int pxY) { pxOriginX = pxX; pxOriginY = pxY; }
        }

    }
}
