using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras
{
    /// <summary>
    /// A font of fixed-size glyphs laid out in one row of a glyph sheet. The description file
    /// names the sheet (beside the file), the glyph size and the characters in sheet order.
    /// </summary>
    public class BitmapFont
    {
        public enum TextAlignment
        {
            Left
        }

        /// <summary>
        /// Reads the description now; the sheet loads on the first Reset.
        /// </summary>
        public BitmapFont(ContentManager cm, string strFontFile)
        {
            m_pool = new TexturePool(cm);

            XmlDocument doc = new XmlDocument();
            using (Stream stream = TitleContainer.OpenStream(strFontFile))
            {
                doc.Load(stream);
            }
            XmlElement font = doc.DocumentElement;
            m_pxWidth = int.Parse(font.GetAttribute("width"));
            m_pxHeight = int.Parse(font.GetAttribute("height"));
            m_strChars = font.GetAttribute("chars");

            int ichSep = strFontFile.LastIndexOfAny(new char[] { '\\', '/' });
            string strSheet = strFontFile.Substring(0, ichSep + 1) + font.GetAttribute("sheet");
            m_pool.AddTexture(TextureName, strSheet, m_pxWidth * m_strChars.Length, m_pxHeight);
        }

        public TextAlignment Alignment
        {
            get { return m_eAlign; }
            set { m_eAlign = value; }
        }

        /// <summary>
        /// Loads the glyph sheet on the new device.
        /// </summary>
        public void Reset(GraphicsDevice device)
        {
            m_pool.Reset(device);
            m_sb = new SpriteBatch(device);
        }

        /// <summary>
        /// Draws the text from the top-left of the rect, starting a new line where the next glyph
        /// would pass its right edge. Characters the font lacks are skipped.
        /// </summary>
        public void TextBox(Rectangle rect, Color color, string strText)
        {
            Texture2D tex = m_pool.GetTexture(TextureName);
            int pxX = rect.X;
            int pxY = rect.Y;

            m_sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            foreach (char ch in strText)
            {
                int iGlyph = m_strChars.IndexOf(ch);
                if (iGlyph < 0)
                    continue;
                if (pxX + m_pxWidth > rect.Right && pxX > rect.X)
                {
                    pxX = rect.X;
                    pxY += m_pxHeight;
                }
                m_sb.Draw(tex, new Rectangle(pxX, pxY, m_pxWidth, m_pxHeight),
                    new Rectangle(iGlyph * m_pxWidth, 0, m_pxWidth, m_pxHeight), color);
                pxX += m_pxWidth;
            }
            m_sb.End();
        }

        private const string TextureName = "glyphs";

        private TexturePool m_pool;
        private SpriteBatch m_sb;
        private TextAlignment m_eAlign;
        private int m_pxWidth;
        private int m_pxHeight;
        private string m_strChars;
    }
}
