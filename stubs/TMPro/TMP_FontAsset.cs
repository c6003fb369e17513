// Stand-in for TextMesh Pro's font assets. (Declared; the localization work fills it.)
using System.Collections.Generic;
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

        public void ReadFontAssetDefinition() => throw new System.NotImplementedException();
        public bool TryAddCharacters(string characters, out string missingCharacters) => throw new System.NotImplementedException();
        public void ClearFontAssetData(bool setAtlasSizeToZero = false) => throw new System.NotImplementedException();

        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode = AtlasPopulationMode.Dynamic, bool enableMultiAtlasSupport = true) => throw new System.NotImplementedException();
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
        SMOOTH = 4117,
        SDFAA = 4169
    }
}
