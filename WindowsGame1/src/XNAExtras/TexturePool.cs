/*
 * Maps names to texture descriptions and creates the matching Texture2D objects when a graphics
 * device is available. AddTexture records an entry and loads it only after Reset has supplied a
 * device. Reset reloads every entry, and Dispose frees the textures but keeps the entries. File
 * textures come from the ContentManager if one was given, otherwise straight from disk, with
 * optional colour keying. Solid-colour entries become 1x1 textures.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace XNAExtras
{
    public class TexturePool
    {
        //
        // Pool of named textures, so they are not recreated every time
        //   certain screens are entered
        //

        public TexturePool()
        {
            // With no ContentManager, file textures are read from disk with Texture2D.FromFile.
            Init(null);
        }

        public TexturePool(ContentManager cm)
        {
            Init(cm);
        }

        private void Init(ContentManager cm)
        {
            // The device stays null until Reset, so additions before then are only recorded.
            m_device = null;
            m_content = cm;
            m_dictTextures = new Dictionary<string, TextureInfo>();
        }

        /// <summary>
        /// Each entry's texture is disposed and cleared, but the entries stay, so a later Reset can
        /// reload them. A texture from the ContentManager is unloaded through it, so that it does
        /// not hand the disposed texture back on the next load.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<string, TextureInfo> kvp in m_dictTextures)
            {
                // UnloadAsset does not turn backslashes into slashes as Load does for its key.
                if (m_content != null && kvp.Value.eType == TextureType.FromFile)
                    m_content.UnloadAsset(kvp.Value.strFile.Replace('\\', '/'));
                else if (kvp.Value.tex != null)
                    kvp.Value.tex.Dispose();
                // TextureInfo is a class, so clearing the field changes the stored entry without
                // modifying the dictionary during enumeration.
                kvp.Value.tex = null;
            }
        }

        public void Reset(GraphicsDevice device)
        {
            m_device = device;

            // LoadTexture only writes into existing entries and never adds or removes keys, so
            // enumerating Keys stays valid.
            foreach (string strTex in m_dictTextures.Keys)
            {
                LoadTexture(strTex);
            }
        }

        public ContentManager ContentMgr
        {
            get { return m_content; }
        }

        public void AddTexture(string strName, string strFile, int pxWidth, int pxHeight)
        {
            // Names cannot be replaced in place; UnloadTexture must remove the old entry first.
            if (m_dictTextures.ContainsKey(strName))
            {
                throw new Exception(String.Format("A texture with the name '{0}' already exists.", strName));
            }
            
            TextureInfo tex = new TextureInfo();
            tex.pxWidth = pxWidth;
            tex.pxHeight = pxHeight;
            tex.tex = null;
            tex.eType = TextureType.FromFile;
            if (m_content != null && strFile.EndsWith(".png"))
            {
                // ContentManager asset names carry no extension, so "Textures\\ship.png" is stored
                // as "Textures\\ship"; the match is case-sensitive and only ".png" is stripped.
                strFile = strFile.Remove(strFile.Length - 4, 4);
            }
            tex.strFile = strFile;
            tex.fHasColorKey = false;

            m_dictTextures[strName] = tex;

            // Even with a ContentManager, loading waits until Reset has set a device.
            if (m_device != null)
                LoadTexture(strName);
        }

        public void AddTexture(string strName, string strFile, int pxWidth, int pxHeight, Color colorKey)
        {
            if (m_dictTextures.ContainsKey(strName))
            {
                throw new Exception(String.Format("A texture with the name '{0}' already exists.", strName));
            }

            TextureInfo tex = new TextureInfo();
            tex.pxWidth = pxWidth;
            tex.pxHeight = pxHeight;
            tex.tex = null;
            tex.eType = TextureType.FromFile;
            if (m_content != null && strFile.EndsWith(".png"))
            {
                strFile = strFile.Remove(strFile.Length - 4, 4);
            }
            tex.strFile = strFile;
            // The key is applied only when textures are read from disk; LoadTexture ignores it for
            // ContentManager loads.
            tex.fHasColorKey = true;
            tex.color = colorKey;

            m_dictTextures[strName] = tex;

            if (m_device != null)
                LoadTexture(strName);
        }

        public void AddTexture(string strName, Color color)
        {
            if (m_dictTextures.ContainsKey(strName))
            {
                throw new Exception(String.Format("A texture with the name '{0}' already exists.", strName));
            }

            TextureInfo tex = new TextureInfo();
            // The stored size is the actual 1x1 texture size.
            tex.pxWidth = 1;
            tex.pxHeight = 1;
            tex.tex = null;
            tex.eType = TextureType.SolidFill;
            tex.color = color;

            m_dictTextures[strName] = tex; 

            if (m_device != null)
                LoadTexture(strName);
        }

        private void LoadTexture(string strTexName)
        {
            TextureInfo tex = m_dictTextures[strTexName];

            Texture2D texObj = null;
            if (tex.eType == TextureType.FromFile)
            {
                if (m_content != null)
                {
                    // ContentManager caches assets by name, so entries naming the same file share
                    // one Texture2D.
                    texObj = m_content.Load<Texture2D>(tex.strFile);
                }
                else if (tex.fHasColorKey)
                {
                    texObj = Texture2D.FromFile(m_device, tex.strFile);
                    // Every pixel exactly equal to the key colour is replaced by
                    // Color.Transparent, whose components are all zero.
                    Color[] aPixels = new Color[texObj.Width * texObj.Height];
                    texObj.GetData<Color>(aPixels);
                    for (int i = 0; i < aPixels.Length; i++)
                    {
                        if (aPixels[i] == tex.color)
                            aPixels[i] = Color.Transparent;
                    }
                    texObj.SetData<Color>(aPixels);
                }
                else
                {
                    texObj = Texture2D.FromFile(m_device, tex.strFile);
                }
            }
            else if (tex.eType == TextureType.SolidFill)
            {
                // One packed value fills the single texel of a Color-format texture.
                uint[] colors = { tex.color.PackedValue };
                texObj = new Texture2D(m_device, 1, 1, false, SurfaceFormat.Color);
                texObj.SetData<uint>(colors);
            }

            // The entry is a reference, so this updates the dictionary's copy.
            tex.tex = texObj;
        }

        public bool HasTexture(string strName)
        {
            return m_dictTextures.ContainsKey(strName);
        }

        public void UnloadTexture(string strName)
        {
            if (!m_dictTextures.ContainsKey(strName))
            {
                return;
            }

            TextureInfo tex = m_dictTextures[strName];
            // Unlike Dispose, this removes the entry as well, so a later Reset will not reload it.
            if (m_content != null && tex.eType == TextureType.FromFile)
                m_content.UnloadAsset(tex.strFile.Replace('\\', '/'));
            else if (tex.tex != null)
                tex.tex.Dispose();
            m_dictTextures.Remove(strName);
        }

        public Texture2D GetTexture(string strName)
        {
            if (m_dictTextures.ContainsKey(strName))
            {
                // Returns null for an entry that has not loaded yet, or one freed by Dispose.
                return m_dictTextures[strName].tex; 
            }

            return null;
        }

        public void GetTextureSize(string strName, out int pxWidth, out int pxHeight)
        {
            if (!m_dictTextures.ContainsKey(strName))
            {
                throw new Exception(String.Format("A texture with the name '{0}' does not exist.", strName));
            }

            // These are the sizes given to AddTexture, not values measured from the loaded image.
            pxWidth = m_dictTextures[strName].pxWidth;
            pxHeight = m_dictTextures[strName].pxHeight;
        }

        private enum TextureType
        {
            FromFile,
            SolidFill
        }

        private class TextureInfo
        {
            public int pxWidth;
            public int pxHeight;
            public Texture2D tex;
            public TextureType eType;
            public string strFile;
            public bool fHasColorKey;
            public Color color;
        }

        private GraphicsDevice m_device;
        private Dictionary<string, TextureInfo> m_dictTextures;
        private ContentManager m_content;
    }
}
