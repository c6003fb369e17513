// Stand-in for TextMesh Pro's font assets. Nothing is rendered: an asset holds a set of
// characters, as many as its atlas has cells of point size plus padding, and only a dynamic asset
// takes new ones.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.TextCore.LowLevel;

namespace TMPro
{
    public enum AtlasPopulationMode
    {
        Static = 0,
        Dynamic = 1
    }

    public class TMP_FontAsset : ScriptableObject
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
        public Font sourceFontFile;
        public FaceInfo faceInfo;
        public int atlasPadding;

        private int atlasWidth;
        private int atlasHeight;
        private AtlasPopulationMode atlasPopulationMode;
        private readonly HashSet<char> characters = new HashSet<char>();

        private int Capacity
        {
            get
            {
                var cell = faceInfo.pointSize + atlasPadding;
                return (atlasWidth / cell) * (atlasHeight / cell);
            }
        }

        public bool HasCharacter(char character)
        {
            return characters.Contains(character);
        }

        /// <summary>
        /// The characters are kept in one set that is always current, so there is no table to
        /// rebuild.
        /// </summary>
        public void ReadFontAssetDefinition()
        {
        }

        public bool TryAddCharacters(string characters, out string missingCharacters)
        {
            var missing = new StringBuilder();
            foreach (var character in characters)
            {
                if (this.characters.Contains(character))
                    continue;
                if (atlasPopulationMode == AtlasPopulationMode.Dynamic && this.characters.Count < Capacity)
                    this.characters.Add(character);
                else
                    missing.Append(character);
            }
            missingCharacters = missing.ToString();
            return missing.Length == 0;
        }

        /// <summary>
        /// setAtlasSizeToZero is ignored; in TextMesh Pro, true also shrinks the atlas textures to
        /// zero size.
        /// </summary>
        public void ClearFontAssetData(bool setAtlasSizeToZero)
        {
            characters.Clear();
        }

        /// <summary>
        /// renderMode is ignored and no font face is loaded, so even a null font gives an asset;
        /// TextMesh Pro returns null when it can't load the face.
        /// </summary>
        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode)
        {
            var fontAsset = CreateInstance<TMP_FontAsset>();
            fontAsset.sourceFontFile = font;
            fontAsset.faceInfo.pointSize = samplingPointSize;
            fontAsset.atlasPadding = atlasPadding;
            fontAsset.atlasWidth = atlasWidth;
            fontAsset.atlasHeight = atlasHeight;
            fontAsset.atlasPopulationMode = atlasPopulationMode;
            return fontAsset;
        }
    }
}

namespace UnityEngine
{
    public class Font : Object
    {
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
        public int pointSize;
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode
    {
        SDFAA = 4169
    }
}
