// Stand-in for the Unity engine: Canvas, CanvasGroup, RenderMode and RectTransformUtility (values held; plain rect math).
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] private Camera m_Camera;
		[SerializeField] private bool m_OverrideSorting;
		[SerializeField] private int m_SortingOrder;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public Camera worldCamera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}

		public bool overrideSorting
		{
			get { return m_OverrideSorting; }
			set { m_OverrideSorting = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}
	}

	public static class RectTransformUtility
	{
		// Screen space is taken as the UI's own space: the rect, placed at the transform's position.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Rect r = rect.rect;
			Vector3 p = rect.position;
			// cam is ignored here, as are the transform's rotation and scale, unlike Unity, which
			// maps the screen point through cam onto the rect's plane.
			return new Rect(p.x + r.x, p.y + r.y, r.width, r.height).Contains(screenPoint);
		}
	}
}
