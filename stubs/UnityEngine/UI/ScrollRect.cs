// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Each frame it moves its content by its velocity, slowing
// it by the deceleration rate (inertia), pulls an elastic content back inside the view, and raises onValueChanged
// with its normalized position whenever the content has moved. There is no dragging (no pointer reaches it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour
	{
		public enum MovementType { Unrestricted, Elastic }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] private float m_Elasticity = 0.1f;
		[SerializeField] private float m_DecelerationRate = 0.135f;
		[SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[System.NonSerialized] private Vector2 m_Velocity;
		[System.NonSerialized] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		[System.NonSerialized] private Vector2? m_PrevPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public MovementType movementType
		{
			get { return m_MovementType; }
			set { m_MovementType = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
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

		// Enabling again counts as a change: the first frame after reports the position.
		internal override void StandInEnabled(bool on)
		{
			m_PrevPosition = null;
		}

		internal override void StandInUpdate()
		{
			if (m_Content == null)
				return;
			float deltaTime = Time.unscaledDeltaTime;
			Vector2 position = m_Content.anchoredPosition;
			Rect view, bounds;
			Bounds(position, out view, out bounds);
			for (int axis = 0; axis < 2; axis++)
			{
				float offset = bounds.min[axis] > view.min[axis] ? view.min[axis] - bounds.min[axis]
					: bounds.max[axis] < view.max[axis] ? view.max[axis] - bounds.max[axis] : 0f;
				if (m_MovementType == MovementType.Elastic && offset != 0f)
				{
					float speed = m_Velocity[axis];
					position[axis] = Mathf.SmoothDamp(position[axis], position[axis] + offset, ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
					m_Velocity[axis] = Mathf.Abs(speed) < 1f ? 0f : speed;
				}
				else
				{
					m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
					if (Mathf.Abs(m_Velocity[axis]) < 1f)
						m_Velocity[axis] = 0f;
					position[axis] += m_Velocity[axis] * deltaTime;
				}
			}
			m_Content.anchoredPosition = position;
			if (m_PrevPosition == position)
				return;
			m_PrevPosition = position;
			Bounds(position, out view, out bounds);
			for (int axis = 0; axis < 2; axis++)
				m_NormalizedPosition[axis] = bounds.size[axis] <= view.size[axis] ? (view.min[axis] > bounds.min[axis] ? 1f : 0f)
					: (view.min[axis] - bounds.min[axis]) / (bounds.size[axis] - view.size[axis]);
			m_OnValueChanged.Invoke(m_NormalizedPosition);
		}

		// The view's rectangle and the content's, in the view's space (the content's anchors meet at the view's pivot);
		// a content smaller than the view counts as the view's size, grown around its pivot.
		void Bounds(Vector2 position, out Rect view, out Rect bounds)
		{
			view = ((RectTransform)transform).rect;
			Rect rect = m_Content.rect;
			Vector2 size = Vector2.Max(rect.size, view.size);
			bounds = new Rect(position + rect.min - Vector2.Scale(size - rect.size, m_Content.pivot), size);
		}
	}
}
