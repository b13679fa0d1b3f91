// Stand-in for the Unity engine: UnityEngine.UI Selectable, Button and Slider, with real UnityEvents.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// The Animator on the same GameObject.
		public Animator animator
		{
			get { return GetComponent<Animator>(); }
		}

		/// <summary>
		/// Only this component's own flag counts here; in Unity the result is also false when a
		/// parent CanvasGroup has interactable turned off.
		/// </summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue = 0f;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		// Clamped to [minValue, maxValue]; a change raises onValueChanged.
		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);

			if (m_Value == newValue)
			{
				return;
			}

			m_Value = newValue;
			m_OnValueChanged.Invoke(newValue);
		}
	}
}
