using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs an Image on the same object; a child object carrying its own Image serves as the gap
/// filler that getFiller returns.
/// </summary>
[RequireComponent(typeof(Image))]
public class cUpdateBannerImage : MonoBehaviour, IAwake 
{
    private float m_GapLength;
    private float m_TrackLength;
    
    private const float SafeBorderScaling = 0.6f;
    private Sprite initialSprite;
    private Sprite initialFiller;

    // corner mask encoding, one entry per pixel row: first element is the number of fully transparent pixels,
    // then the alpha values of the following pixels are written, and 255 ends the row
    private byte[] CornerAlphaCoding = new byte[] {
        24, 18, 75, 119, 158, 198, 225, 242, 255,
        21, 35, 129, 206, 254, 255,
        18, 6, 97, 198, 255,
        16, 9, 109, 225, 255,
        15, 85, 225, 255,
        13, 21, 177, 255,
        12, 63, 228, 255,
        11, 117, 252, 255,
        9, 1, 147, 255,
        8, 1, 159, 255,
        8, 149, 255,
        7, 118, 255,
        6, 70, 252, 255,
        5, 24, 232, 255,
        5, 174, 255,
        4, 75, 255,
        3, 8, 221, 255,
        3, 113, 255,
        2, 9, 231, 255,
        2, 101, 255,
        2, 203, 255,
        1, 43, 255,
        1, 129, 255,
        1, 205, 255,
        0, 18, 253, 255,
        0, 75, 255,
        0, 119, 255,
        0, 158, 255,
        0, 196, 255,
        0, 223, 255,
        0, 240, 255,
        0, 254, 255
    };
    
    /// <summary>
    /// Keeps the sprites from the editor so SetImage(null) can go back to them; if no child has an
    /// Image, getFiller returns null and this line throws.
    /// </summary>
    public void OnAwake()
    {
        var image = GetComponent<Image>();
        initialSprite = image.sprite;
        initialFiller = getFiller().sprite;
    }
    /// <summary>
    /// Texture rows start at the bottom in GetPixels32, so the first encoded row is the bottom row
    /// and the rounding lands on the lower corners. Both corners of a row are mirror images of each
    /// other.
    /// </summary>
    private Texture2D CutOffLowerCorners(Texture2D tex) {
        Color32[] pixels = tex.GetPixels32();
        int model_index = 0;
        int pixel_index = 0;
        int w = tex.width;
        int h = tex.height;
        int size = w * h;
        // The scan of inner_seq_length assumes every row in the table ends with 255; dropping a
        // terminator makes the row run into the next one.
        while (model_index < CornerAlphaCoding.Length && pixel_index < size) {
            // get the number of fully transparent pixels in this row of each corner
            int seq_length = CornerAlphaCoding[model_index++];
            
            // get the width of encoded second level sequence (written later)
            int inner_seq_length = 0;
            while (CornerAlphaCoding[model_index + inner_seq_length] != 255) inner_seq_length++;

            // total width of the corner in this row
            int total_length = seq_length + inner_seq_length;
            
            // if no space for the sequences, just finish (means that only earlier corners were copied than)
            if (w < 2 * total_length) break;
            
            // write both corners fully transparent first
            for (int i = 0; i < seq_length; ++i) {
                pixels[pixel_index + i].a = 0;
                pixels[pixel_index + (w - 1) - i].a = 0;
            }
            
            // then a second level of encoding is processed
            for (int i = 0; i < inner_seq_length; ++i) {
                // alpha value for the next sequence
                byte alpha = CornerAlphaCoding[model_index + i];
                // pixel coordinate from top left edge
                int pixel1_index = pixel_index + seq_length + i;
                // pixel coordinate from top right edge (counted from left)
                int pixel2_index = (pixel_index + w) - 1 - seq_length - i;
                // write the alpha value only if it lowers the pixel's current alpha
                if (pixels[pixel1_index].a > alpha)
                    pixels[pixel1_index].a = alpha;
                // Taking the lower value keeps pixels that are already more transparent in the
                // downloaded image as they are.
                if (pixels[pixel2_index].a > alpha)
                    pixels[pixel2_index].a = alpha;
            }

            // increment model index once again to collect the end of second level encoding sequence
            model_index += inner_seq_length + 1;
            
            // move index by one row
            pixel_index += w;
        }

        // A new texture is built from the changed pixels, and the decoded texture is left as it
        // is.
        Texture2D ret = new Texture2D(w, h);
        ret.SetPixels32(pixels);
        ret.Apply();
        return ret;
    }
    
    public void SetImage(byte[] bytes)
    {
        var image = GetComponent<Image>();
        var gapFiller = getFiller();
        if (bytes == null)
        {
            image.sprite = initialSprite;
            gapFiller.sprite = initialFiller;
        }
        else
        {
            // The 4x4 size is only a starting value; LoadImage resizes the texture to the decoded
            // picture.
            var tex = new Texture2D(4, 4);
            tex.LoadImage(bytes);
            var cornerlessTex = CutOffLowerCorners(tex);
            cornerlessTex.wrapMode = TextureWrapMode.Clamp;
            image.sprite = Sprite.Create(cornerlessTex, new Rect(0, 0, cornerlessTex.width, cornerlessTex.height), new Vector2(0.5f,0.5f));
            // The filler sprite is just the top pixel row, so stretching it across the gap
            // continues the banner's top edge without a seam.
            gapFiller.sprite = Sprite.Create(cornerlessTex, new Rect(0, cornerlessTex.height - 1, cornerlessTex.width, 1), new Vector2(0.5f,0.5f));
            gapFiller.gameObject.SetActive(true);
        }

        // This runs on both paths, because the default and downloaded sprites can differ in aspect
        // ratio.
        UpdateSizeAndTrackLength();
    }

    private void OnRectTransformDimensionsChange() {
        UpdateSizeAndTrackLength();
    }

    private void UpdateSizeAndTrackLength() {
        var image = GetComponent<Image>();
        var rectTransform = transform as RectTransform;
        var parentRectTransform = (transform.parent as RectTransform);
        // Height that keeps the sprite's aspect ratio at the parent's width; for example a 1000 x
        // 250 sprite in a 800-wide parent gives 200.
        var trackLength = parentRectTransform.rect.width * image.preferredHeight / image.preferredWidth;

        var gapLength = Main.UIManager.CalculateGapForUpdateBanner(SafeBorderScaling);
        trackLength += gapLength;
        // Layout is only written when the result changes, so the resize does not trigger
        // OnRectTransformDimensionsChange again and again.
        if (trackLength > 0) {
            if (m_GapLength != gapLength || m_TrackLength != trackLength) {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, trackLength);
                parentRectTransform.sizeDelta = new Vector2(parentRectTransform.sizeDelta.x, trackLength);
                // The parent is pushed down by the gap and made taller by the same amount, so the
                // picture stays below the safe border.
                parentRectTransform.anchoredPosition = new Vector2(parentRectTransform.anchoredPosition.x, -gapLength);

                m_TrackLength = trackLength;
                m_GapLength = gapLength;
            }
        }
    }

    /// <summary>
    /// Returns the first child that has an Image, or null; the order of children decides which one
    /// is the filler.
    /// </summary>
    private Image getFiller() {
        for (var i = 0; i < transform.childCount; i++) {
            var image = transform.GetChild(i).GetComponent<Image>();
            if (image != null) {
                return image;
            }
        }

        return null;
    }
}
