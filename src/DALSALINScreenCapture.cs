/*
 * Saves a PNG screenshot after the camera renders, whenever the capture flag is set, into a
 * Screenshots folder beside the data folder, named from the prefix and the current day, hour,
 * minute and second.
 */
using System;
using UnityEngine;

public class DALSALINScreenCapture : MonoBehaviour
{
    
    private bool m_takePicture = false;
    public KeyCode KeyToPress = KeyCode.P;

    public string Prefix = "";

	void Start () {
	
	}
	
	void Update ()
    {
	}

    private void OnPostRender()
    {
        if (m_takePicture)
        {
            string nameEnd = DateTime.Now.Day.ToString() + "_" + DateTime.Now.Hour.ToString() + "_" + DateTime.Now.Minute.ToString() + "_" + DateTime.Now.Second.ToString() + "_";
            string name = Prefix + "_" + nameEnd + ".png";
            ScreenCapture.CaptureScreenshot(Application.dataPath + @"/../Screenshots/" + name);
            m_takePicture = false;
        }
    }
}
