// Stand-in for the Unity engine: UnityEngine.UI Graphic, MaskableGraphic, Image and Text (values held; no rendering).
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;
		[SerializeField] private bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; SetVerticesDirty(); }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		// Nothing is drawn, so there is no mesh to rebuild.
		public virtual void SetAllDirty() { SetVerticesDirty(); }
		public virtual void SetVerticesDirty() { }

		// A quad over the RectTransform's rect, in this graphic's colour.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = rectTransform.rect;
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;
		[System.NonSerialized] private Sprite m_OverrideSprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; SetAllDirty(); }
		}

		// Reads the override when one is set, else the sprite.
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set { m_OverrideSprite = value; SetAllDirty(); }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
		}

		public float preferredWidth
		{
			get { return overrideSprite == null ? 0f : overrideSprite.rect.width; }
		}

		public float preferredHeight
		{
			get { return overrideSprite == null ? 0f : overrideSprite.rect.height; }
		}

		// Sizes the RectTransform to the sprite's pixel size.
		public virtual void SetNativeSize()
		{
			if (overrideSprite != null)
			{
				rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
			}
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value; SetVerticesDirty(); }
		}
	}
}
