using System;
using UnityEngine;


namespace TMPro
{
    /// <summary>
    /// Object containing information about a sprite.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        /// <summary>
        /// spriteIndex and characterIndex are separate counters; one does not imply the other.
        /// </summary>
        public int spriteIndex;
        public int characterIndex;

        /// <summary>
        /// Index of the first vertex of this element.
        /// </summary>
        public int vertexIndex;
    }


    /// <summary>
    /// Structure containing information about the pages of text containing in the display area.
    /// The page segments contain data on how much text is drawn on any given page.
    /// </summary>
    public struct TMP_PageInfo
    {
        /// <summary>
        /// Bounds of the characters drawn on this page, plus its vertical metrics.
        /// </summary>
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }


    /// <summary>
    /// Structure used to hold information about tags used in text.
    /// </summary>
    public struct TagAttribute
    {
        /// <summary>
        /// startIndex and length locate the tag within the source text. hashCode stands in for its
        /// name when matching.
        /// </summary>
        public int startIndex;
        public int length;
        public int hashCode;
    }


    /// <summary>
    /// Structure containing the information about tags
    /// </summary>
    public struct XML_TagAttribute
    {
        public int nameHashCode;
        /// <summary>
        /// valueType says how the value span should be read.
        /// </summary>
        public TagType valueType;
        public int valueStartIndex;
        public int valueLength;
        /// <summary>
        /// Equal hash codes do not prove equal strings, since distinct names can collide.
        /// </summary>
        public int valueHashCode;
    }
}
