/*
 * Lets the user pick one of four sort codes, BEZ_ASC, BEZ_DESC, ID_DESC and ID_ASC, and shows the
 * arrow image for the chosen code. OKClick stores the code in DALSALINConstant.CurrentArtSort, and
 * in PlayerPrefs under bewe_sort if requested, then asks BewegungView to apply it and hides the
 * popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BeweSort : MonoBehaviour
{
    public static BeweSort Instance;
    public Doozy.Engine.UI.UIPopup Popup;
    public GameObject Image_bez_desc;
    public GameObject Image_bez_asc;

    public GameObject Image_id_desc;
    public GameObject Image_id_asc;

    /// <summary>
    /// Toggled by AlsStdSpeichernClick. When true, OKClick also saves the code as the stored
    /// default.
    /// </summary>
    private bool m_saveAlsDefault;
    private string m_current_typ = "BEZ_ASC";

    private void Awake()
    {
        Instance = this;
    }

    public void ButtonClick (string p_typ)
    {
        setData(p_typ);
    }

    public void OKClick()
    {
        if (m_saveAlsDefault)
        {
            PlayerPrefs.SetString("bewe_sort", m_current_typ);
        }
        DALSALINConstant.CurrentArtSort = m_current_typ;
        BewegungView.Instance.setSort();
        Popup.Hide(false);

    }

    /// <summary>
    /// Flips the save-as-default flag and swaps the given checkbox image between the checksquare
    /// and square sprites loaded from Resources.
    /// </summary>
    public void AlsStdSpeichernClick(Image p_image)
    {
        m_saveAlsDefault = !m_saveAlsDefault;
        if (m_saveAlsDefault == true)
        {
            p_image.sprite = Resources.Load("checksquare", typeof(Sprite)) as Sprite;
        }
        else
        {
            p_image.sprite = Resources.Load("square", typeof(Sprite)) as Sprite;
        }

    }

    /// <summary>
    /// Any other code is still stored in m_current_typ but leaves the images as they were.
    /// </summary>
    public void setData(string p_typ)
    {
        m_current_typ = p_typ;
        if (p_typ == "BEZ_ASC")
        {
            Image_bez_desc.SetActive(false);
            Image_bez_asc.SetActive(true);
            Image_id_desc.SetActive(false);
            Image_id_asc.SetActive(false);
        } else if (p_typ == "BEZ_DESC")
        {
            Image_bez_desc.SetActive(true);
            Image_bez_asc.SetActive(false);
            Image_id_desc.SetActive(false);
            Image_id_asc.SetActive(false);
        } else if (p_typ == "ID_DESC")
        {
            Image_bez_desc.SetActive(false);
            Image_bez_asc.SetActive(false);
            Image_id_desc.SetActive(true);
            Image_id_asc.SetActive(false);
        } else if (p_typ == "ID_ASC")
        {
            Image_bez_desc.SetActive(false);
            Image_bez_asc.SetActive(false);
            Image_id_desc.SetActive(false);
            Image_id_asc.SetActive(true);
        }
    }
}
