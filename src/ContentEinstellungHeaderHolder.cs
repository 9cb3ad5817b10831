/*
 * Header row of a settings group: sets its label, loads its icon sprite from Resources by path,
 * and hides the open indicator when p_displayOpenImage is false.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentEinstellungHeaderHolder : MonoBehaviour
{

    public TMP_Text Bezeichnung;
    public Image Image;
    public Button Button;
    public Image OpenImage;
    public void SetData(string p_text, string p_image, bool p_displayOpenImage = true)
    {
        Bezeichnung.text = p_text;
        Image.sprite = Resources.Load(p_image, typeof(Sprite)) as Sprite;
        if (!p_displayOpenImage)
        {
            OpenImage.gameObject.SetActive(false);
        }
    }
}
