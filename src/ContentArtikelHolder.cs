/*
 * Binds one article or position row of a list. SetData stores the values and status, then setText
 * renders quantity, price, packing unit and weight and shows the comment marker. Afterwards the
 * row's input field edits the quantity through setMenge, and getDiff compares the typed value with
 * the shown one. Selecting or deselecting the input publishes the row index in
 * DALSALINConstant.CurrentArtPanelIndex. setScrollRect must be called before the input is
 * selected, because InPutSelect scrolls through that reference.
 */
using System;
using AdvancedInputFieldPlugin;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class ContentArtikelHolder : MonoBehaviour
{
    public TMP_Text Art_id;
    public TMP_Text Bezeichnung;
    public TMP_Text Menge;
    public TMP_Text Menge2;
    public TMP_Text Menge3;
    public TMP_Text Preis;
    public TMP_Text Gebinde;
    public TMP_Text Verkaufsgewicht;
    public Button Button;
    public Button BestellButton;
    public Button InfoButton;
    public Button PlusButton;
    public Button MinusButton;
    public Image InfoTextImage;
    public Image ChangeImage;
    public Image NoChangePossibleImage;
    public GameObject ContentPanel;
    public AdvancedInputField Input;
    public GameObject InputPanel;
    private ScrollRect m_scrollView;
    private int m_id;
    private string m_bez;
    private decimal m_menge;
    private decimal m_preis;
    private decimal m_gebinde;
    private decimal m_verkaufsgewicht;
    private decimal m_menge2;
    private decimal m_menge3;
    private int m_index;
    private string m_typ = "";
    private string m_kommentar;
    private string m_status = "";
    private string m_pos_id;


    public void SetData(string p_pos_id, string p_typ, int p_id, string p_bez, decimal p_menge, decimal p_gebinde, decimal p_preis, string p_kommentar, int p_index, decimal p_verkaufsgewicht, string p_status, decimal p_menge2, decimal p_menge3)
    {
        m_pos_id = p_pos_id;
        m_typ = p_typ;
        m_id = p_id;
        m_bez = p_bez;
        m_menge = p_menge;
        m_menge2 = p_menge2;
        m_menge3 = p_menge3;
        m_gebinde = p_gebinde;
        m_preis = p_preis;
        m_index = p_index;
        m_verkaufsgewicht = p_verkaufsgewicht;
        m_kommentar = p_kommentar;
        setStatus(p_status);
        setText();

    }

    public void setTextColor(Color p_color)
    {
        Art_id.color = p_color;
        Bezeichnung.color = p_color;
        Menge.color = p_color;
        Menge3.color = p_color;
        // Menge2 keeps the red mismatch marking set in setText; every other text takes the new
        // color.
        if (Menge2.color != Color.red)
        {
            Menge2.color = p_color;
        }
    }

    public string getPosId()
    {
        return m_pos_id;
    }

    public void setStatus(string p_status)
    {
        m_status = p_status;
        // The change marker shows for statuses beginning with MFBES, MFAV or MELIEF: "MFAV2" shows
        // it, "FAV" does not.
        if (!Utils.IsnullOrEmpty(m_status) && (m_status.StartsWith("MFBES") || m_status.StartsWith("MFAV") || m_status.StartsWith("MELIEF")))
        {
            ChangeImage.gameObject.SetActive(true);
        }
        else
        {
            ChangeImage.gameObject.SetActive(false);
        }
        // Only the exact value NO_CHANGE shows the no-change marker; a null or empty status hides
        // both markers.
        if (!Utils.IsnullOrEmpty(m_status) && m_status == "NO_CHANGE")
        {
            NoChangePossibleImage.gameObject.SetActive(true);
        }
        else
        {
            NoChangePossibleImage.gameObject.SetActive(false);
        }
    }

    public string getStatus()
    {
        return m_status;
    }

    public GameObject getContentPanel()
    {
        return ContentPanel;
    }

    private void setText()
    {
        Art_id.text = Utils.StringParse(m_id);
        Bezeichnung.text = m_bez;
        // A zero quantity shows blank for type ART and "0" for every other type, so an untouched
        // article row stays empty.
        if (m_menge != 0)
        {
            Menge.text = Utils.FormatNumber(m_menge);
        }
        else if (m_typ == "ART") 
        {
            Menge.text = "";
        }
        else
        {
            Menge.text = "0";
        }

        Menge2.text = Utils.FormatNumber(m_menge2);
        Menge3.text = Utils.FormatNumber(m_menge3);

        // For type BEWE_ELIEF, differing second and third quantities, such as 10 against 8, turn
        // Menge2 red and bold.
        if(m_typ == "BEWE_ELIEF" && m_menge2 != m_menge3)
        {
            Menge2.color = Color.red;
            Menge2.faceColor = Color.red;
            Menge2.fontStyle = FontStyles.Bold;
        }

        // The price uses the shared format followed directly by the current user's short currency
        // text, with no space between them.
        Preis.text = m_preis.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;
        Gebinde.text = "LE: " + Utils.FormatNumber(m_gebinde) + " Stk.";
        Verkaufsgewicht.text = Utils.FormatNumber(m_verkaufsgewicht) + " g";

        if (Utils.IsnullOrEmpty(m_kommentar))
        {
            InfoTextImage.gameObject.SetActive(false);
        }
        else
        {
            InfoTextImage.gameObject.SetActive(true);
        }

        // The price is hidden when the current user may not see prices.
        if (!DALSALINConstant.CurrentUser.KzPreisAnzeigen)
        {
            Preis.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// An empty string clears the display and sets the quantity to 0; any other value is formatted
    /// for display and parsed for storage.
    /// </summary>
    public void setMenge(string p_value)
    {
        if(p_value == "")
        {
            Menge.text = "";
            m_menge = 0;
            return;
        }

        Menge.text = Utils.FormatNumber(p_value);
        m_menge = Utils.DecimalParse(p_value);
    }

    public void setMenge()
    {
        // The stored quantity is parsed from the formatted display text, so it matches what the
        // row shows. The input is cleared afterwards in both cases.
        if (!Utils.IsnullOrEmpty(Input.Text))
        {
            Menge.text = Utils.FormatNumber(Input.Text);
            m_menge = Utils.DecimalParse(Menge.text);
        }
        else
        {
            Menge.text = "";
            m_menge = 0;
        }

        Input.Text = "";
    }

    public decimal getDiff()
    {
        // The typed value minus the shown quantity: an input of "12" over a shown "10" gives 2.
        return Utils.DecimalParse(Input.Text) - Utils.DecimalParse(Menge.text);
    }

    public decimal getMenge()
    {
        return m_menge;
    }

    public void setScrollRect(ScrollRect p_rect)
    {
        m_scrollView = p_rect;
    }

    public void InPutSelect()
    {
        // Needs the ScrollRect from setScrollRect. The index from SetData marks this row as the
        // active one globally.
        m_scrollView.ScrollToCenter(Input.GetComponent<RectTransform>());
        DALSALINConstant.CurrentArtPanelIndex = m_index;
    }

    public void InPutDeSelect()
    {
        // -1 marks that no row's input is active.
        DALSALINConstant.CurrentArtPanelIndex = -1;
    }
    /// <summary>
    /// Returns the packing unit passed in as p_gebinde, which setText shows as LE.
    /// </summary>
    public decimal getVersandeinheit()
    {
        return m_gebinde;
    }

    public AdvancedInputField getInputField()
    {
        return Input;
    }
}
