using UnityEngine; 
using System;


namespace TMPro
{
    public enum TextRenderFlags
    {
        DontRender = 0x0,
        /// <summary>
        /// 0xFF sets every bit of the low byte.
        /// </summary>
        Render = 0xFF
    }


    // Text alignment options are implemented as a flag enum allowing for alignment of text on multiple axis.
    // Horizontal and Vertical Alignment options cannot be used at the same time:  use one or the other.
    public enum _HorizontalAlignmentOptions
    {
        /// <summary>
        /// Horizontal values sit in bits 0x1-0x20 and vertical ones in 0x100-0x2000, so the two
        /// sets never share a bit, e.g. Center 0x2 versus Middle 0x200.
        /// </summary>
        Left = 0x1,
        Center = 0x2,
        Right = 0x4,
        Justified = 0x8,
        Flush = 0x10,
        Geometry = 0x20
    }


    public enum _VerticalAlignmentOptions
    {
        Top = 0x100,
        Middle = 0x200,
        Bottom = 0x400,
        Baseline = 0x800,
        Geometry = 0x1000,
        Capline = 0x2000
    }

    public enum MaskingTypes
    {
        MaskOff = 0,
        MaskHard = 1,
        MaskSoft = 2
    }


    // Used when texture mapping if the texture is linearly mapped or mapped to fit a curve.
    public enum TextureMappingOptions
    {
        Character,
        Line,
        Paragraph,
        MatchAspect
    }


    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel
    }


    public enum VertexSortingOrder
    {
        Normal = 0,
        Reverse = 1
    }


    public enum CaretPosition
    {
        None = 0,
        Left = 1,
        Right = 2
    }


    public enum TMP_TextElementType
    {
        Character,
        Sprite
    }


    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed
    }


    /// <summary>
    /// Each value is a distinct bit, and None is 0.
    /// </summary>
    public enum TagType
    {
        None = 0x0,
        NumericalValue = 0x1,
        StringValue = 0x2,
        ColorValue = 0x4
    }


    public enum TagUnits
    {
        Pixels,
        FontUnits,
        Percentage
    }
    

    /// <summary>
    /// Serializable so the pair of typefaces can be stored on an asset and edited in the Inspector.
    /// </summary>
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }

}

namespace TMPro.SpriteAssetUtilities
{
    public enum SpriteAssetImportFormats
    {
        None = 0,
        TexturePacker = 1
    }
}
