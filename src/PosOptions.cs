/*
 * Options panel for a single position or favorite list that hands button clicks to singleton views
 * and popups. Setup calls choose which buttons show, which sprites they carry and which favorite
 * index a later click uses. Most actions first hide ContentPanel, then pass BewePosition, the
 * stored index or FavoriteKopfID on. Rename and copy share the NewFavorite popup and differ only
 * in the flags and texts set before Show.
 */
using System;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PosOptions : MonoBehaviour
{
    public BewePos BewePosition;
    public GameObject ContentPanel;
    public Image BeweKommentarImage;
    /// <summary>
    /// Fetched from UIPopupManager on the first comment click and reused on later clicks.
    /// </summary>
    private UIPopup m_KommentarPopup;
    public Button KommentarButton;
    public Button FavoriteButton;
    public Button ArtInfoButton;
    public TMP_Text FavoriteLabel;
    public String FavoriteKopfID;
    public String FavoriteKopfBez;
    public ScrollRect ScrollView;
    public float Scrollpos;

    /// <summary>
    /// Set by setFavoriteVisible and read by AusFavoriteClick; it stays 0 until the first
    /// setFavoriteVisible call.
    /// </summary>
    private Int32 m_fav_index;
    public void ArtikelInfoClick()
    {
        // Along with the article id, the article view receives the bewegung view, the scroll view
        // and the saved scroll position; this panel is hidden afterwards.
        ArtikelView.Instance.Show(BewePosition.ArtID, ViewManager.Instance.BewegungView, ScrollView, Scrollpos);
        ContentPanel.SetActive(false);
    }

    public void setKommentarVisible(Boolean p_visible)
    {
        KommentarButton.gameObject.SetActive(p_visible);
    }

    public void setFavoriteVisible(Boolean p_visible, String p_labelText, Int32 p_fav_index)
    {
        FavoriteButton.gameObject.SetActive(p_visible);
        FavoriteLabel.text = p_labelText;
        m_fav_index = p_fav_index;
    }

    public void setButtonImage(int p_feld_id, string p_imageName)
    {
        // Field 1 maps to the article info button, 2 to the comment button and 3 to the favorite
        // button; any other id changes nothing. A missing or non-sprite resource yields null and
        // clears the sprite.
        if (p_feld_id == 1)
        {
            ArtInfoButton.GetComponent<Image>().sprite =
                Resources.Load(p_imageName, typeof(Sprite)) as Sprite;
        }
        else if (p_feld_id == 2)
        {
            KommentarButton.GetComponent<Image>().sprite =
                Resources.Load(p_imageName, typeof(Sprite)) as Sprite;
        }
        else if (p_feld_id == 3)
        {
            FavoriteButton.GetComponent<Image>().sprite =
                Resources.Load(p_imageName, typeof(Sprite)) as Sprite;
        }
    }

    public void KommentarClick()
    {
        ContentPanel.SetActive(false);
        // Unity's null check is also true for a destroyed popup, which is then fetched again.
        if (m_KommentarPopup == null)
        {
            m_KommentarPopup = UIPopupManager.GetPopup("Kommentar");
        }

        BeweKommentar.Instance.ShowKommentar(BewePosition, m_KommentarPopup, BeweKommentarImage);
    }

    public void AusFavoriteClick()
    {
        ContentPanel.SetActive(false);
        BewegungView.Instance.setMengeAusFavFbes(m_fav_index);
    }

    public void RenameFavoriteClick()
    {
        FavoriteKopfView.Instance.disableOptions();
        // The flags are set before the popup is shown. Rename sets FavoriteKopie to false, while
        // KopieFavoriteClick sets it to true with the same list id.
        DALSALINConstant.BestFavoriteKopie = false;
        DALSALINConstant.FavoriteRenameID = FavoriteKopfID;
        DALSALINConstant.FavoriteKopie = false;
        var l_popup = UIPopupManager.GetPopup("NewFavorite");
        l_popup.Data.SetLabelsTexts(
            $"Favoritenliste {FavoriteKopfBez} Umbenennen",
            "Geben Sie bitte einen neuen Namen für die Favoritenliste ein.");
        l_popup.Data.SetButtonsLabels(
            "Umbenennen");
        l_popup.Show();
    }

    public void KopieFavoriteClick()
    {
        FavoriteKopfView.Instance.disableOptions();
        DALSALINConstant.BestFavoriteKopie = false;
        DALSALINConstant.FavoriteRenameID = FavoriteKopfID;
        DALSALINConstant.FavoriteKopie = true;
        var l_popup = UIPopupManager.GetPopup("NewFavorite");
        l_popup.Data.SetLabelsTexts(
            $"Favoritenliste {FavoriteKopfBez} als neue Kopie erstellen.",
            "Geben Sie bitte einen neuen Namen für die Favoritenliste ein.");
        l_popup.Show();
    }
}
