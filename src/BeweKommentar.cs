/*
 * Edits the comment of one BewePos in a popup. ShowKommentar loads the text and stores the
 * position, popup and indicator image. ButtonClick writes the text back, shows the image only for
 * non-empty text, and hides the popup.
 */
using UnityEngine;
using TMPro;
using Doozy.Engine.UI;
using UnityEngine.UI;

public class BeweKommentar : MonoBehaviour
{
    public static BeweKommentar Instance;
    public TMP_InputField Kommentar;
    private UIPopup m_popup;
    private BewePos m_pos;
    private Image m_beweKommentarImage;

    public void Awake()
    {
        Instance = this;

    }

    public void ShowKommentar (BewePos p_pos, UIPopup p_popup, Image p_beweKommentarImage)
    {
        m_popup = p_popup;
        m_pos = p_pos;
        Kommentar.text = m_pos.Kommentar;
        m_beweKommentarImage = p_beweKommentarImage;
        if (m_popup != null)
            m_popup.Show(false);
    }
  

    /// <summary>
    /// Needs a prior ShowKommentar, since it uses the stored position, image and popup.
    /// </summary>
    public void ButtonClick()
    {
        m_pos.Kommentar = Kommentar.text;
        if (Utils.IsnullOrEmpty(Kommentar.text) == true)
        {
            m_beweKommentarImage.gameObject.SetActive(false);
        }
        else
        {
            m_beweKommentarImage.gameObject.SetActive(true);
        }

        m_popup.Hide(false);
    }

}
