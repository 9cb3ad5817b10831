/*
 * Writes the one given string into the text field T1.
 */
using UnityEngine;
using TMPro;

public class BestellUhrzeitHeaderContent : MonoBehaviour
{
    public TMP_Text T1;
    public void SetData(string p_text1)
    {
        T1.text = p_text1;
    }
}
