// Stand-in for the Unity engine: UnityEngine.UI layout types (CanvasScaler, CanvasUpdate, LayoutRebuilder, layout groups); no layout is computed.
namespace UnityEngine.UI
{
	public enum CanvasUpdate
	{
		Prelayout = 0,
		Layout = 1,
		PostLayout = 2,
		PreRender = 3,
		LatePreRender = 4,
		MaxUpdateValue = 5,
	}

	public class CanvasScaler : MonoBehaviour
	{
		[SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Both do nothing in this stub, unlike Unity, where the first queues a layout rebuild of
		/// the rect and the second runs one at once.
		/// </summary>
		public static void MarkLayoutForRebuild(RectTransform rect) { }
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : MonoBehaviour
	{
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint
		{
			Flexible = 0,
			FixedColumnCount = 1,
			FixedRowCount = 2,
		}

		[SerializeField] private Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] private int m_ConstraintCount = 2;

		public Constraint constraint
		{
			get { return m_Constraint; }
			set { m_Constraint = value; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = value; }
		}
	}
}
