/*
 * Keeps this panel's anchors fitted to the device safe area. The panel is fitted once on Start and
 * fitted again whenever the orientation or the safe area changes.
 */
using UnityEngine;

public class SafeAreaSetter : MonoBehaviour
{
	public Canvas MainCanvas;

	RectTransform m_panelSafeArea;
	ScreenOrientation m_currentOrientation = ScreenOrientation.AutoRotation;
	Rect m_currentSafeArea = new Rect();

	void Start()
	{
		m_panelSafeArea = GetComponent<RectTransform>();
		
		if(MainCanvas == null)
		{
			// Falls back to the object tagged MainCanvas when no canvas is assigned.
			MainCanvas = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<Canvas>();
		}

		m_currentOrientation = Screen.orientation;
		m_currentSafeArea = Screen.safeArea;
		ApplySafeArea();
	}

	void Update()
	{
		// Comparing against the values stored by ApplySafeArea means the anchors are recomputed
		// only on a change, not every frame.
		if(m_currentOrientation != Screen.orientation || m_currentSafeArea != Screen.safeArea)
			ApplySafeArea();
	}

	public void ApplySafeArea()
	{
		if(m_panelSafeArea == null || MainCanvas == null)
			return;

		Rect safeArea = Screen.safeArea;
		Vector2 anchorMin = safeArea.position;
		Vector2 anchorMax = safeArea.position + safeArea.size;		
	
		// Turns pixels into anchor fractions: on a 1080x2400 canvas, a safe area at y 100 with
		// height 2200 gives anchor y from 0.0417 to 0.9583.
		anchorMin.x /= MainCanvas.pixelRect.width;
		anchorMin.y /= MainCanvas.pixelRect.height;
	
		anchorMax.x /= MainCanvas.pixelRect.width;
		anchorMax.y /= MainCanvas.pixelRect.height;		

		m_panelSafeArea.anchorMin = anchorMin;
		m_panelSafeArea.anchorMax = anchorMax;	

		// Storing the applied values stops Update from applying them again.
		m_currentOrientation = Screen.orientation;
		m_currentSafeArea = Screen.safeArea;
	}
}
