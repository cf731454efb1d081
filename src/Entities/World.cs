/*
 * Serializable per-world settings: identifiers, title, block and highlight colours, two block
 * strings, an effect material and a win intensity.
 */
using System;
using UnityEngine;

namespace Entities
{
    [Serializable]
    public class World
    {
        public int ID;
        public int ArtID;
        public string Title;
        public Color BlockColor;
        public Color HighlightColor;
        public string PBlock;
        public string HBlock;
        public Material BlockEffectMaterial;
        public int WinIntensity;
    }
}
