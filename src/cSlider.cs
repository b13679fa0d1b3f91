/*
 * Binds the Slider on this object to the setting chosen by m_Slider: enabling it loads the current
 * quality level, and value changes go to one listener.
 */
using UnityEngine;
using UnityEngine.UI;
using static Main;

public class cSlider : MonoBehaviour
{
	public enum eSlider
	{
		NOT_SET,
		GRAPHICS_QUALITY,
		
		COUNT
	};
	
	public eSlider m_Slider = eSlider.NOT_SET;
	public bool m_bAccessSliderGlobally = false;

	[HideInInspector]
	public	Slider	m_SliderComponent;

	void Awake()
	{
		m_SliderComponent = GetComponent<Slider>();
		// Added in Awake rather than OnEnable so the listener is registered once, not again on
		// each re-enable.
		m_SliderComponent.onValueChanged.AddListener( SliderValueChanged );
	}

	void OnEnable()
	{
		switch ( m_Slider )
		{
		case (eSlider.GRAPHICS_QUALITY):
			

			// Assigning value fires onValueChanged when the level differs, so SliderValueChanged
			// runs here too.
			m_SliderComponent.value = (int)QualityManager.GetQualityLevel();
			break;
		}
	}
	
	void SliderValueChanged ( float value )
	{
		switch ( m_Slider )
		{
		case cSlider.eSlider.NOT_SET:
			break;
		case cSlider.eSlider.GRAPHICS_QUALITY:
		{



			break;
		}
		}
	}

	public void SetInteractable(bool bInteractable)
	{
		// Fetched here if needed, so calls made before Awake still work.
		if ( m_SliderComponent == null )
		{
			m_SliderComponent = GetComponent<Slider>();
		}

		m_SliderComponent.interactable = bInteractable;
	}
}
