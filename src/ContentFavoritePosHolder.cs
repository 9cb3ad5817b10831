/*
 * Fills one favorites item row and keeps its editable order quantity. SetData stores the item
 * values, paints seven weekday markers with the OK or NOK sprite and colour, then calls setText to
 * write the labels. The quantity can later be replaced from a string or from the input field
 * through setMenge, and getMenge returns the stored decimal. Selecting the input scrolls it into
 * the centre of the scroll rect given by setScrollRect and records the row index in
 * DALSALINConstant.CurrentArtPanelIndex; deselecting resets that index to -1.
 */
using AdvancedInputFieldPlugin;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContentFavoritePosHolder : MonoBehaviour
{
    public TMP_Text Art_id;
    public TMP_Text Bezeichnung;
    public TMP_Text Menge;
    public TMP_Text Preis;
    public TMP_Text Gebinde;
    public Button Button;
    public Button BestellButton;
    public Button InfoButton;
    public Button PlusButton;
    public Button MinusButton;
    public GameObject ContentPanel;
    public AdvancedInputField Input;
    public GameObject InputPanel;
    public GameObject Mo_ok;
    public GameObject Di_ok;
    public GameObject Mi_ok;
    public GameObject Do_ok;
    public GameObject Fr_ok;
    public GameObject Sa_ok;
    public GameObject So_ok;
    public TMP_Text Lab_Mo;
    public TMP_Text Lab_Di;
    public TMP_Text Lab_Mi;
    public TMP_Text Lab_Do;
    public TMP_Text Lab_Fr;
    public TMP_Text Lab_Sa;
    public TMP_Text Lab_So;
    public Sprite Sprite_OK;
    public Sprite Sprite_NOK;
    /// <summary>
    /// Tint applied together with Sprite_OK, while m_NOK goes with Sprite_NOK, on each weekday
    /// marker image.
    /// </summary>
    private Color m_OK = Color.green;
    private Color m_NOK = Color.red;
    /// <summary>
    /// Assigned through setScrollRect; InPutSelect uses it, so it must be set before the input is
    /// selected.
    /// </summary>
    private ScrollRect m_scrollView;
    private int m_id;
    private string m_bez;
    private string m_typ = "";
    private decimal m_menge;
    private decimal m_preis;
    private decimal m_gebinde;
    /// <summary>
    /// Row position, published to DALSALINConstant.CurrentArtPanelIndex while this row's input is
    /// focused.
    /// </summary>
    private int m_index;

    public void SetData(string p_typ, int p_id, string p_bez, decimal p_menge, decimal p_gebinde, decimal p_preis, int p_index,
        bool p_tag1, bool p_tag2, bool p_tag3, bool p_tag4, bool p_tag5, bool p_tag6, bool p_tag7, bool p_bestellbar, int p_vorlauf)
    {
        m_typ = p_typ;
        m_id = p_id;
        m_bez = p_bez;
        m_menge = p_menge;
        m_gebinde = p_gebinde;
        m_preis = p_preis;
        m_index = p_index;
        // Day flags are honoured only when the item is orderable and p_vorlauf is 0; otherwise
        // every marker is forced to NOK. Example: p_bestellbar true with p_vorlauf 2 shows all
        // seven days red even if p_tag1 to p_tag7 are all true.
        if (p_bestellbar && p_vorlauf==0)
        {
            // p_tag1 through p_tag7 map in order to Mo_ok through So_ok.
            if (p_tag1)
            {
                Mo_ok.GetComponent<Image>().sprite = Sprite_OK;
                Mo_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                Mo_ok.GetComponent<Image>().sprite = Sprite_NOK;
                Mo_ok.GetComponent<Image>().color = m_NOK;
            }
            if (p_tag2)
            {
                Di_ok.GetComponent<Image>().sprite = Sprite_OK;
                Di_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                Di_ok.GetComponent<Image>().sprite = Sprite_NOK;
                Di_ok.GetComponent<Image>().color = m_NOK;
            }
            if (p_tag3)
            {
                Mi_ok.GetComponent<Image>().sprite = Sprite_OK;
                Mi_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                Mi_ok.GetComponent<Image>().sprite = Sprite_NOK;
                Mi_ok.GetComponent<Image>().color = m_NOK;
            }
            if (p_tag4)
            {
                Do_ok.GetComponent<Image>().sprite = Sprite_OK;
                Do_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                Do_ok.GetComponent<Image>().sprite = Sprite_NOK;
                Do_ok.GetComponent<Image>().color = m_NOK;
            }
            if (p_tag5)
            {
                Fr_ok.GetComponent<Image>().sprite = Sprite_OK;
                Fr_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                Fr_ok.GetComponent<Image>().sprite = Sprite_NOK;
                Fr_ok.GetComponent<Image>().color = m_NOK;
            }
            if (p_tag6)
            {
                Sa_ok.GetComponent<Image>().sprite = Sprite_OK;
                Sa_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                Sa_ok.GetComponent<Image>().sprite = Sprite_NOK;
                Sa_ok.GetComponent<Image>().color = m_NOK;
            }
            if (p_tag7)
            {
                So_ok.GetComponent<Image>().sprite = Sprite_OK;
                So_ok.GetComponent<Image>().color = m_OK;
            }
            else
            {
                So_ok.GetComponent<Image>().sprite = Sprite_NOK;
                So_ok.GetComponent<Image>().color = m_NOK;
            }
        }
        else
        {
            Mo_ok.GetComponent<Image>().sprite = Sprite_NOK;
            Mo_ok.GetComponent<Image>().color = m_NOK;
            Di_ok.GetComponent<Image>().sprite = Sprite_NOK;
            Di_ok.GetComponent<Image>().color = m_NOK;
            Mi_ok.GetComponent<Image>().sprite = Sprite_NOK;
            Mi_ok.GetComponent<Image>().color = m_NOK;
            Do_ok.GetComponent<Image>().sprite = Sprite_NOK;
            Do_ok.GetComponent<Image>().color = m_NOK;
            Fr_ok.GetComponent<Image>().sprite = Sprite_NOK;
            Fr_ok.GetComponent<Image>().color = m_NOK;
            Sa_ok.GetComponent<Image>().sprite = Sprite_NOK;
            Sa_ok.GetComponent<Image>().color = m_NOK;
            So_ok.GetComponent<Image>().sprite = Sprite_NOK;
            So_ok.GetComponent<Image>().color = m_NOK;
        }
                
        // Labels are written after the markers, from the fields stored above.
        setText();
    }

    public GameObject getContentPanel()
    {
        return ContentPanel;
    }
    /// <summary>
    /// Recolours the five value texts and the seven weekday labels; the marker images keep their
    /// own OK and NOK colours.
    /// </summary>
    public void setTextColor(Color p_color)
    {
        Art_id.color = p_color;
        Bezeichnung.color = p_color;
        Menge.color = p_color;
        Preis.color = p_color;
        Gebinde.color = p_color;
        Lab_Mo.color = p_color;
        Lab_Di.color = p_color;
        Lab_Mi.color = p_color;
        Lab_Do.color = p_color;
        Lab_Fr.color = p_color;
        Lab_Sa.color = p_color;
        Lab_So.color = p_color;
    }
    private void setText()
    {
        Art_id.text = Utils.StringParse(m_id);
        Bezeichnung.text = m_bez;
        // A zero quantity shows as blank for type "ART" and as "0" for any other type; nonzero
        // values go through Utils.FormatNumber.
        if (m_menge != 0)
        {
            Menge.text = Utils.FormatNumber(m_menge);
        }
        else
        {
            if (m_typ == "ART")
            {
                Menge.text = "";
            }
            else
            {
                Menge.text = "0";
            }
        }
        // Price uses the shared price format followed by the current user's currency short code.
        Preis.text = m_preis.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;
        Gebinde.text = "LE: " + Utils.FormatNumber(m_gebinde) + " Stk.";
        // When price display is off for the user the price object is deactivated; nothing in this
        // class activates it again, so a reused row keeps it hidden.
        if (!DALSALINConstant.CurrentUser.KzPreisAnzeigen)
        {
            this.Preis.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An empty string clears the text and sets the quantity to 0; otherwise the text gets the
    /// formatted string and the field the decimal parsed from the raw string.
    /// </summary>
    public void setMenge(string p_value)
    {
        if (p_value == "")
        {
            Menge.text = "";
            m_menge = 0;
        }
        else
        {
            Menge.text = Utils.FormatNumber(p_value);
            m_menge = Utils.DecimalParse(p_value);
        }
    }

    /// <summary>
    /// Takes the quantity from the input field: the formatted text is written first and then parsed
    /// back, so m_menge holds whatever Utils.DecimalParse reads from the formatted form. The input
    /// is emptied in both branches.
    /// </summary>
    public void setMenge()
    {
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
        m_scrollView.ScrollToCenter(Input.GetComponent<RectTransform>());
        DALSALINConstant.CurrentArtPanelIndex = m_index;
    }
    /// <summary>
    /// -1 marks that no row's input is active.
    /// </summary>
    public void InPutDeSelect()
    {
        DALSALINConstant.CurrentArtPanelIndex = -1;
    }
    /// <summary>
    /// Returns the packaging unit passed as p_gebinde, the same value shown after "LE:".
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
