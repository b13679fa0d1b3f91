// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (values held; no layout or inertia is simulated).
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] private RectTransform m_Content;
		[System.NonSerialized] private Vector2 m_Velocity;
		[System.NonSerialized] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { m_NormalizedPosition.x = value; }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { m_NormalizedPosition.y = value; }
		}

		public void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}
	}
}
