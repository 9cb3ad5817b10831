/*
 * Fills a scrollable detail panel for one article and returns to the calling view when closed.
 * Show records the return state (previous view, its scroll rect and position) and clears the rows
 * left over from the last article. It then instantiates header, text, delivery-day, allergen and
 * nutrition rows under ContentList for the matching entries of DALSALINConstant.AlleSortedArtikel.
 * If the article names a picture, a coroutine downloads it, copies it into a reused Texture2D
 * through a temporary render texture and pushes the viewport down by the image height.
 * closeButtonClick undoes Show, so Show must have run first. Update handles Escape and wheel
 * scrolling only while no popup is visible.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ArtikelView : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the first Start and after the
    /// object is destroyed.
    /// </summary>
    public static ArtikelView Instance;
    public RawImage ArtikelBild;
    public TMP_Text Bezeichnung;
    public ScrollRect ScrollView;
    public GameObject ViewPort;
    /// <summary>
    /// Target format of the copied picture; a texture in any other format is reinitialized to this
    /// one in TextureToTexture2D.
    /// </summary>
    public TextureFormat Image_Format = TextureFormat.RGB24;
    public Transform ContentList;
    public GameObject ContentNaehrwertPrefab;
    public GameObject ContentHeaderPrefab;
    public GameObject ContentPrefab;
    public GameObject ContentLiefertagPrefab;
    public GameObject ContentAllergeneBildPrefab;
    /// <summary>
    /// Holds one picture at a time: Show destroys it and creates a fresh empty one before each
    /// download, and TextureToTexture2D resizes it in place.
    /// </summary>
    private Texture2D m_textureToTexture2D;
    private RenderTexture m_currentRenderTextureToTexture2D;
    private RenderTexture m_renderTextureToTexture2D;
    /// <summary>
    /// m_oldView, m_scrollrect and m_oldpos are written by Show and read by closeButtonClick; they
    /// stay null or zero until Show has run once.
    /// </summary>
    private UIView m_oldView;
    private int m_artID;
    private ScrollRect m_scrollrect;
    private float m_oldpos;
    void Start()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        if (!UIPopup.AnyPopupVisible)
        {
            // Update runs even while the panel is hidden, so Escape only closes when this panel is
            // visible.
            if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.ArtikelView.IsVisible)
            {
                closeButtonClick();
            }
            ViewManager.doMouseWheel(ViewManager.Instance.ArtikelView, ScrollView, 0.1f);
        }
    }

    public void closeButtonClick()
    {
        // The caller's view comes back, this panel hides, and the caller's list is scrolled back
        // to the position it had when Show was called.
        m_oldView.Show(false);
        ViewManager.Instance.ArtikelView.Hide(false);
        m_scrollrect.verticalNormalizedPosition = m_oldpos;
    }

    /// <summary>
    /// p_id selects the article, p_oldView is hidden at the end and shown again on close, and
    /// p_view with p_scrollpos restores the caller's list position.
    /// </summary>
    public void Show(int p_id, UIView p_oldView, ScrollRect p_view, float p_scrollpos)
    {
        m_artID = p_id;
        m_oldView = p_oldView;
        m_scrollrect = p_view;
        m_oldpos = p_scrollpos;
        // Destroy only takes effect after the current frame, so the old rows are gone by the time
        // the new ones are drawn.
        ChildKiller();
        // A picture still loading for the article shown before is not set on this one.
        StopAllCoroutines();
        // With no matching id nothing is added and Bezeichnung keeps its previous text; with
        // several matches their rows are appended one after another.
        foreach (var artikelItem in DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == p_id))
        {
            Bezeichnung.text = artikelItem.Bezeichnung;
            if (!Utils.IsnullOrEmpty(artikelItem.Bild))
            {
                // The previous article's texture is destroyed before a new one is made; the 0x0
                // size is replaced once TextureToTexture2D sees the real picture size.
                Destroy(m_textureToTexture2D);
                m_textureToTexture2D = new Texture2D(0, 0);
                ArtikelBild.gameObject.SetActive(true);
                StartCoroutine(GetTexture(artikelItem.Bild));
            }
            else
            {
                // Without a picture the viewport is placed at the top with a zero bottom offset,
                // the same layout GetTexture applies but with an image height of 0.
                ViewPort.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0);
                ViewPort.GetComponent<RectTransform>().offsetMin = new Vector2( ViewPort.GetComponent<RectTransform>().offsetMin.x, 0f);
                ContentList.position = new Vector3(ContentList.position.x, 0);
                ArtikelBild.gameObject.SetActive(false);
            }
            CreateHeaderContent("Liefertage");
            CreateLiefertag(artikelItem.KzLiefTag1, artikelItem.KzLiefTag2, artikelItem.KzLiefTag3, artikelItem.KzLiefTag4, artikelItem.KzLiefTag5, artikelItem.KzLiefTag6, artikelItem.KzLiefTag7);
            if (DALSALINConstant.CurrentUser.KzPreisAnzeigen)
            {
                CreateHeaderContent("Preis: " + artikelItem.Preis.ToString(DALSALINConstant.PreisFormat) +
                                    DALSALINConstant.CurrentUser.Waer_Kurz);
            }

            // A nonzero lead time or a cleared order flag both count as not orderable online.
            if (artikelItem.Vorlauf != 0 || !artikelItem.KzBestellung)
            {
                CreateHeaderContent("Achtung, der Artikel ist nicht online bestellbar.");
            }
            // Only null is tested, so an empty ListSperre still shows the header with no date
            // rows.
            if (artikelItem.ListSperre != null)
            {
                CreateHeaderContent("Artikel gesperrt");
                foreach (var artikelSperre in artikelItem.ListSperre)
                {
                    CreateContent("Von "+artikelSperre.gilt_ab+" bis "+artikelSperre.gilt_bis);
                }
            }
            // Shown for every article, whatever the other flags are.
            CreateHeaderContent("Liefereinheit(LE): " + Utils.FormatNumber(artikelItem.Versandeinheit) + " Stk. Gewicht:" + Utils.FormatNumber(artikelItem.Verkaufsgewicht)  + " g");
            if (artikelItem.ListAllergie != null && artikelItem.ListAllergie.Count > 0)
            {
                CreateHeaderContent("Allergene");
                // The picture row is skipped when the first entry's AllgId is -1; later entries
                // are not checked.
                if (artikelItem.ListAllergie[0].AllgId != -1)
                {
                    CreateContentAllergeneBilder(artikelItem.ListAllergie);
                }
                if (!Utils.IsnullOrEmpty(artikelItem.HinweisAllergiker))
                {
                    CreateContent(artikelItem.HinweisAllergiker);
                }
            }

            // The per-piece block is hidden only when all nine values are zero; an article with
            // only BrennwertKjStk = 500 still shows all nine rows, the rest reading 0.
            var naerhtwertvorhander = true;
            if (artikelItem.BrennwertKjStk == 0 && artikelItem .BrennwertKcalStk == 0 && artikelItem .FetteStk == 0 &&
                artikelItem .gesFettsauerenStk == 0 && artikelItem.KohlenhydrateStk == 0 && artikelItem.DavonZuckerStk == 0 &&
                artikelItem.BallaststoffeStk == 0 && artikelItem.EiweissStk == 0 && artikelItem.NatriumStk == 0)
            {
                naerhtwertvorhander = false;
            }
            if (naerhtwertvorhander && DALSALINConstant.CurrentKunde.KzNaehrwertAnzeigen)
            {
                // The per-piece heading uses Verkaufsgewicht as the reference weight, e.g. 80
                // gives "Nährwert (je 80 g)".
                CreateHeaderContent("Nährwert (je " + Utils.FormatNumber(artikelItem.Verkaufsgewicht) + " g)");
                // Energy rows are formatted through Utils.FormatNumber with an empty unit, while
                // gram rows use the value's default ToString with " g" appended.
                CreateNaehrwertContent("Energie kj", Utils.FormatNumber(artikelItem.BrennwertKjStk), "");
                CreateNaehrwertContent("Energie kcal",Utils.FormatNumber(artikelItem.BrennwertKcalStk), "");
                CreateNaehrwertContent("Fett",artikelItem.FetteStk.ToString(), " g");
                CreateNaehrwertContent("  davon gesättigte Fettsäuren",artikelItem.gesFettsauerenStk.ToString(), " g");
                CreateNaehrwertContent("Kohlenhydrate",artikelItem.KohlenhydrateStk.ToString(), " g");
                CreateNaehrwertContent("  davon Zucker",artikelItem.DavonZuckerStk.ToString(), " g");
                CreateNaehrwertContent("Ballastoffe",artikelItem.BallaststoffeStk.ToString(), " g");
                CreateNaehrwertContent("Eiweiß",artikelItem.EiweissStk.ToString(), " g");
                CreateNaehrwertContent("Salz",artikelItem.NatriumStk.ToString(), " g");
            }

            // The flag is reset and the same all-zero test is run on the per-100 g values, so
            // either block, both or neither can appear.
            naerhtwertvorhander = true;
            if (artikelItem.BrennwertKj == 0 && artikelItem .BrennwertKcal == 0 && artikelItem .Fette == 0 &&
                artikelItem .gesFettsaueren == 0 && artikelItem.Kohlenhydrate == 0 && artikelItem.DavonZucker == 0 &&
                artikelItem.Ballaststoffe == 0 && artikelItem.Eiweiss == 0 && artikelItem.Natrium == 0)
            {
                naerhtwertvorhander = false;
            }

            if (naerhtwertvorhander && DALSALINConstant.CurrentKunde.KzNaehrwertAnzeigen)
            {
                CreateHeaderContent("Nährwert (je 100g)");
                CreateNaehrwertContent("Energie kj",Utils.FormatNumber(artikelItem.BrennwertKj), "");
                CreateNaehrwertContent("Energie kcal",Utils.FormatNumber(artikelItem.BrennwertKcal), "");
                CreateNaehrwertContent("Fett",artikelItem.Fette.ToString(), " g");
                CreateNaehrwertContent("  davon gesättigte Fettsäuren",artikelItem.gesFettsaueren.ToString(), " g");
                CreateNaehrwertContent("Kohlenhydrate",artikelItem.Kohlenhydrate.ToString(), " g");
                CreateNaehrwertContent("  davon Zucker",artikelItem.DavonZucker.ToString(), " g");
                CreateNaehrwertContent("Ballastoffe",artikelItem.Ballaststoffe.ToString(), " g");
                CreateNaehrwertContent("Eiweiß",artikelItem.Eiweiss.ToString(), " g");
                CreateNaehrwertContent("Salz",artikelItem.Natrium.ToString(), " g");
            }

            if (!Utils.IsnullOrEmpty(artikelItem.Zutantenliste))
            {
                CreateHeaderContent("Zutatenliste");
                CreateContent(artikelItem.Zutantenliste);
            }
        }

        // A normalized vertical position of 1 is the top of the scroll view, so each article opens
        // scrolled to its start.
        ScrollView.verticalNormalizedPosition = 1;
        // This panel is shown before the caller's view is hidden.
        ViewManager.Instance.ArtikelView.Show(true);
        p_oldView.Hide(false);
    }

    /// <summary>
    /// Destroying children while iterating ContentList works because Destroy removes them later,
    /// not during the loop.
    /// </summary>
    public void ChildKiller()
    {
        foreach (Transform child in ContentList)
            Destroy(child.gameObject);
    }


    /// <summary>
    /// One row carries all seven delivery-day flags, in the order they are passed to the holder.
    /// </summary>
    private void CreateLiefertag(bool p_tag1, bool p_tag2, bool p_tag3, bool p_tag4, bool p_tag5, bool p_tag6, bool p_tag7)
    {
        GameObject tabRow = Instantiate(ContentLiefertagPrefab, ContentList);
        tabRow.GetComponent<ContentArtikelLiefertagHolder>().SetData(p_tag1, p_tag2, p_tag3, p_tag4, p_tag5, p_tag6, p_tag7);
    }
    private void CreateNaehrwertContent(string p_label, string p_menge, string p_gramme= " g")
    {
        GameObject tabRow = Instantiate(ContentNaehrwertPrefab, ContentList);
        tabRow.GetComponent<ContentNaehrwertHolder>().SetData(p_label, p_menge, p_gramme);
    }
    /// <summary>
    /// Header and plain text rows share the ContentArtikelStammHolder component and differ only in
    /// prefab.
    /// </summary>
    public void CreateHeaderContent(string p_label)
    {
        GameObject tabRow = Instantiate(ContentHeaderPrefab, ContentList);
        tabRow.GetComponent<ContentArtikelStammHolder>().SetData(p_label);
    }
    public void CreateContent(string p_label)
    {
        GameObject tabRow = Instantiate(ContentPrefab, ContentList);
        tabRow.GetComponent<ContentArtikelStammHolder>().SetData(p_label);
    }

    /// <summary>
    /// When the holder's SetData returns false, the row is deactivated rather than destroyed, so it
    /// stays a child until the next ChildKiller.
    /// </summary>
    public void CreateContentAllergeneBilder(List<ArtikelAllg> p_listAllergie)
    {
        GameObject tabRow = Instantiate(ContentAllergeneBildPrefab, ContentList);
        bool bilder = tabRow.GetComponent<ContentNaehrwertBilderHolder>().SetData(p_listAllergie);
        if (!bilder)
        {
            tabRow.SetActive(false);
        }
    }
    /// <summary>
    /// Copies any Texture into m_textureToTexture2D and returns that shared field, so each call
    /// overwrites the pixels an earlier caller received. For example, a fresh 0x0 texture and an
    /// 800x600 download lead to one Reinitialize to 800x600 in Image_Format; a second 800x600
    /// picture reuses it without reinitializing.
    /// </summary>
    private Texture2D TextureToTexture2D(Texture texture)
    {
        if (m_textureToTexture2D.width != texture.width || m_textureToTexture2D.height != texture.height || m_textureToTexture2D.format != Image_Format)
        {
            m_textureToTexture2D.Reinitialize(texture.width, texture.height, Image_Format, false);
        }

        //Backup the currently set RenderTexture
        m_currentRenderTextureToTexture2D = RenderTexture.active;

        //Set the RenderTexture as Global
        m_renderTextureToTexture2D = RenderTexture.GetTemporary(texture.width, texture.height);
        // ReadPixels reads from the active render texture, so the blit target must be made active
        // before reading.
        Graphics.Blit(texture, m_renderTextureToTexture2D);
        RenderTexture.active = m_renderTextureToTexture2D;

        m_textureToTexture2D.ReadPixels(new Rect(0f, 0f, m_renderTextureToTexture2D.width, m_renderTextureToTexture2D.height), 0, 0);
        // Apply uploads the pixels that ReadPixels wrote on the CPU side to the GPU.
        m_textureToTexture2D.Apply();

        //Restore previously active render texture
        RenderTexture.active = m_currentRenderTextureToTexture2D;
        // The temporary texture is released only after the previous render texture is active
        // again.
        RenderTexture.ReleaseTemporary(m_renderTextureToTexture2D);
        return m_textureToTexture2D;
    }

    /// <summary>
    /// Scales texture2D by blitting it into a new render texture with a 24-bit depth buffer and
    /// reading it back into a new Texture2D of targetX by targetY; each call returns a new texture.
    /// </summary>
    private Texture2D Resize(Texture2D texture2D, int targetX, int targetY)
    {
        RenderTexture rt = new RenderTexture(targetX, targetY, 24);
        RenderTexture.active = rt;
        Graphics.Blit(texture2D, rt);
        Texture2D result = new Texture2D(targetX, targetY);
        result.ReadPixels(new Rect(0, 0, targetX, targetY), 0, 0);
        result.Apply();
        return result;
    }

    /// <summary>
    /// The request path is built from the host, an optional port, the current customer id and the
    /// picture name.
    /// </summary>
    IEnumerator GetTexture(string p_bildName)
    {
        string port = "";
        // A port is added only when BildPort parses to a nonzero number, e.g. "8443" yields
        // ":8443"; a value that parses to 0 leaves the default port.
        if (Utils.IntParse(DALSALINConstant.CurrentAppInfo.BildPort) != 0)
        {
            port = ":" + DALSALINConstant.CurrentAppInfo.BildPort;
        }
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("https://images.shop.example"+port+"/bbImages/"+DALSALINConstant.CurrentKundeID+"/Artikel/"+ p_bildName))
        {
            yield return uwr.SendWebRequest();

            if (uwr.result == UnityWebRequest.Result.Success)
            {
                var texture = DownloadHandlerTexture.GetContent(uwr);
                // The image element takes the picture's pixel size, so the picture is drawn at
                // native size.
                ArtikelBild.GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
                ArtikelBild.texture = TextureToTexture2D(texture);
                // Only the copy is kept, so the downloaded texture is destroyed right after it has
                // been copied.
                Destroy(texture);
                // The viewport moves down by the image height, so the rows start below the
                // picture; a 400 px tall picture gives anchoredPosition y = -400.
                ViewPort.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -ArtikelBild.GetComponent<RectTransform>().sizeDelta.y);
                ViewPort.GetComponent<RectTransform>().offsetMin = new Vector2(ViewPort.GetComponent<RectTransform>().offsetMin.x, 0f);
                ContentList.position = new Vector3(ContentList.position.x, 0);


            }
            else if ((uwr.result == UnityWebRequest.Result.ConnectionError) || (uwr.result == UnityWebRequest.Result.DataProcessingError) || (uwr.result == UnityWebRequest.Result.ProtocolError))
            {
                ArtikelBild.gameObject.SetActive(false);
                Debug.Log(uwr.error);
            }
        }
    }

}
