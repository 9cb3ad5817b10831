using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// * DE
/// favoriten ansicht
/// * EN
/// favorite view
/// </summary>
public class FavoriteGesamtView : MonoBehaviour
{
    /// <summary>
    /// startobjekt flag
    /// </summary>
    public static FavoriteGesamtView Instance;

    /// <summary>
    /// content list
    /// </summary>
    public Transform ContentList;
    /// <summary>
    /// content kategorie überschrift
    /// </summary>
    public GameObject ContentKategoriePrefab;
    /// <summary>
    /// content position 
    /// </summary>
    public GameObject ContentPositionPrefab;
    /// <summary>
    /// expande button
    /// </summary>
    public Button ExpandButton;
    /// <summary>
    /// title field
    /// </summary>
    public TMP_Text Title;
    /// <summary>
    /// info field
    /// </summary>
    public TMP_Text Info;
    /// <summary>
    /// scroll bar
    /// </summary>
    public ScrollRect ScrollView;
    /// <summary>
    /// expanden flag
    /// </summary>
    private bool m_allExpand = true;


    /// <summary>
    /// content liste für die oberste views
    /// </summary>
    private List<SummeContent> m_list_grp;
    /// <summary>
    /// konten liste für alle artikel
    /// </summary>
    private List<SummeContent> m_list_art;
    /// <summary>
    /// sortierte posen liste
    /// </summary>
    private IOrderedEnumerable<FFMengePos> m_listPos;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Update()
    {
        if (!UIPopup.AnyPopupVisible)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.FavoriteSummeView.IsVisible)
            {
                ZuruckClick();
            }
            ViewManager.doMouseWheel(ViewManager.Instance.FavoriteSummeView, ScrollView, 0.01f);
        }
    }


    /// <summary>
    /// * DE 
    /// zurückbutton
    /// * EN
    /// back button
    /// </summary>
    public void ZuruckClick()
    {
        ViewManager.Instance.FavoriteSummeView.Hide(false);
        ViewManager.Instance.FavoritePosView.Show(false);
    }


    /// <summary>
    /// * DE
    /// löschen der content einträge
    /// * EN
    /// delete all content entrys
    /// </summary>
    public void ChildKiller()
    {
        foreach (Transform trans in ContentList)
        {
            Destroy(trans.gameObject);
        }
    }


    /// <summary>
    /// * DE
    /// gesamtanzeige die favoriten
    /// nach den hauptgruppen zusammensortiert
    /// * EN
    /// Overall display the favorites
    /// main groups sorted together
    /// </summary>
    /// <param name="p_listPos"></param>
    /// <param name="p_title"></param>
    public void showGesamt(IOrderedEnumerable<FFMengePos> p_listPos, string p_title)
    {
        ChildKiller();
        Title.text = p_title;
        m_listPos = p_listPos;
        m_list_grp = new List<SummeContent>();
        m_list_art = new List<SummeContent>();
        SummeContent l_obj;
        /// <summary>
        /// menge
        /// </summary>
        decimal l_menge;
        /// <summary>
        /// wert
        /// </summary>
        decimal l_wert;

        l_menge = 0;
        l_wert = 0;
        foreach (FFMengePos l_pos in m_listPos)
        {
            var l_artList = DALSALINConstant.AlleSortedArtikel.Where(x => x.Id == l_pos.ArtID);
            foreach (Artikel l_art in l_artList)
            {
                bool l_found = false;
                for (int j = 0; j < m_list_grp.Count; j++)
                {
                    if (m_list_grp[j].Id == l_art.GrpID)
                    {
                        m_list_grp[j].Anzahl += Utils.DecimalParse(l_pos.Menge);
                        m_list_grp[j].Wert += Utils.DecimalParse(l_pos.Menge) * l_art.Preis;
                        l_menge += Utils.DecimalParse(l_pos.Menge);
                        l_wert += Utils.DecimalParse(l_pos.Menge) * l_art.Preis;
                        l_found = true;
                        break;
                    }
                }
                if (!l_found)
                {
                    l_obj = new SummeContent();
                    l_obj.Id = l_art.GrpID;
                    l_obj.Anzahl = Utils.DecimalParse(l_pos.Menge);
                    l_obj.Wert = Utils.DecimalParse(l_pos.Menge) * l_art.Preis;
                    l_menge += l_obj.Anzahl;
                    l_wert += l_obj.Wert;
                    l_obj.Title = l_art.GrpBez;
                    m_list_grp.Add(l_obj);
                }
                l_obj = new SummeContent();
                l_obj.Id = l_art.GrpID;
                l_obj.Anzahl = Utils.DecimalParse(l_pos.Menge);
                l_obj.Wert = Utils.DecimalParse(l_pos.Menge) * l_art.Preis;
                l_obj.Title = l_art.Bezeichnung;
                m_list_art.Add(l_obj);
            }
        }

        Info.text = "Gesamtmenge: " + Utils.FormatNumber(l_menge);

        if (DALSALINConstant.CurrentUser.KzPreisAnzeigen)
        {
            Info.text += "  Gesamtwert: " + l_wert.ToString(DALSALINConstant.PreisFormat) + DALSALINConstant.CurrentUser.Waer_Kurz;
        }


        if (m_list_grp.Count > 0)
        {
            var listGrp = m_list_grp.OrderBy(x => x.Title);
            var listArt = m_list_art.OrderBy(x => x.Title);
            foreach (var grp in listGrp)
            {
                createKategorieContent(grp.Title, grp.Anzahl, grp.Wert, grp.Id);
                var l_listArt = listArt.Where(x => x.Id == grp.Id);
                foreach (var art in l_listArt)
                {
                    createPosContent(art.Title, art.Anzahl, art.Wert, grp.Id);
                }
            }
        }

        ViewManager.Instance.FavoritePosView.Hide(false);
        ViewManager.Instance.FavoriteSummeView.Show(false);
    }


    /// <summary>
    /// * DE
    /// erstellung der obersten gruppen content
    /// * EN
    /// created topmost group content
    /// </summary>
    /// <param name="p_title"></param>
    /// <param name="p_anzahl"></param>
    /// <param name="p_wert"></param>
    /// <param name="p_grp_id"></param>
    private void createKategorieContent(string p_title, decimal p_anzahl, decimal p_wert, int p_grp_id)
    {
        GameObject l_cont = Instantiate(ContentKategoriePrefab, ContentList);
        l_cont.GetComponent<ContentWKKategorieHolder>().SetData(p_title, p_anzahl, p_wert, p_grp_id);
        l_cont.GetComponent<ContentWKKategorieHolder>().Button.AddEventListener(p_grp_id, KategorieClicked);
    }


    /// <summary>
    /// * DE
    /// erstellung der art content
    /// * EN
    /// created art content
    /// </summary>
    /// <param name="p_title"></param>
    /// <param name="p_menge"></param>
    /// <param name="p_wert"></param>
    /// <param name="p_grp_id"></param>
    private void createPosContent(string p_title, decimal p_menge, decimal p_wert, int p_grp_id)
    {
        GameObject l_cont = Instantiate(ContentPositionPrefab, ContentList);
        l_cont.GetComponent<ContentWKPosHolder>().SetData(p_title, p_menge, p_wert, p_grp_id);
    }


    /// <summary>
    /// * DE
    /// 1 ebene tiefer für art anzeige
    /// * EN
    /// 1 level deeper for art dispaly
    /// </summary>
    /// <param name="p_grp_id"></param>
    private void KategorieClicked(int p_grp_id)
    {
        foreach (Transform trans in ContentList)
        {
            if (trans.GetComponent<ContentWKPosHolder>() != null && trans.GetComponent<ContentWKPosHolder>().GrpId == p_grp_id)
            {
                trans.GetComponent<ContentWKPosHolder>().Visible = !trans.GetComponent<ContentWKPosHolder>().Visible;
                trans.gameObject.SetActive(trans.GetComponent<ContentWKPosHolder>().Visible);
            }

        }
    }

    /// <summary>
    /// * DE
    /// alle gruppen zusammenklappen / auflisten
    /// * EN
    /// collapsing / listing all groups
    /// </summary>
    /// <param name="p_visible"></param>
    private void OpenCloseAll(bool p_visible)
    {
        foreach (Transform trans in ContentList)
        {
            if (trans.GetComponent<ContentWKPosHolder>() != null)
            {
                trans.GetComponent<ContentWKPosHolder>().Visible = p_visible;
                trans.gameObject.SetActive(p_visible);
            }

        }
    }

    /// <summary>
    /// * DE
    /// expande button 
    /// * EN 
    /// expande button
    /// </summary>
    public void ExpandAllClick()
    {
        m_allExpand = !m_allExpand;
        if (m_allExpand)
        {
            ExpandButton.image.sprite = Resources.Load<Sprite>("expand");
        }
        else
        {
            ExpandButton.image.sprite = Resources.Load<Sprite>("close_expand");
        }

        OpenCloseAll(m_allExpand);

    }
}
