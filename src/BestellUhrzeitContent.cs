/*
 * Writes three given strings into T1, T2 and T3 in that order; each field must be assigned before
 * SetData is called.
 */
using UnityEngine;
using TMPro;

public class BestellUhrzeitContent : MonoBehaviour
{
    public TMP_Text T1;
    public TMP_Text T2;
    public TMP_Text T3;
    public void SetData(string p_text1, string p_text2, string p_text3)
    {
        T1.text = p_text1;
        T2.text = p_text2;
        T3.text = p_text3;
    }
}
