using System.Collections.Generic;
using Doozy.Engine.Themes;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// * DE
/// Einstellung View
/// * EN
/// Setting View
/// </summary>
public class EinstellungView : MonoBehaviour
{
    /// <summary>
    /// startobjekt flag
    /// </summary>
    public static EinstellungView Instance;

    /// <summary>
    /// content anzahl
    /// </summary>
    private int m_anzahl_kategorie = 8;

    /// <summary>
    /// scroll bar
    /// </summary>
    public ScrollRect ScrollView;

    /// <summary>
    /// content list
    /// </summary>
    public Transform ContentList;

    /// <summary>
    /// content kategorie überschrift
    /// </summary>
    public GameObject ContentHeaderPrefab;

    /// <summary>
    /// content einstellung anzeige
    /// </summary>
    public GameObject ContentAnzeigePrefab;

    /// <summary>
    /// content einstellung userinfo
    /// </summary>
    public GameObject ContentUserInfoPrefab;

    /// <summary>
    /// content einstellung kundeninfo
    /// </summary>
    public GameObject ContentKundePrefab;

    /// <summary>
    /// content feedback erstellung und ansicht
    /// </summary>
    public GameObject ContentFeedBackPrefab;
    /// <summary>
    /// content über die app
    /// </summary>
    public GameObject ContentUberAppPrefab;
    /// <summary>
    /// Content App Einstellung
    /// </summary>
    public GameObject ContentAppEinstPrefab;
    /// <summary>
    /// Content Über App Header
    /// </summary>
    public GameObject ContentUberAppHeaderPrefab;
    /// <summary>
    /// theme manager
    /// </summary>
    public ThemeManager ThemeManager;

    /// <summary>
    /// list mit visible der categorien
    /// </summary>
    private List<bool> m_listVisible;
    /// <summary>
    /// flag sollen die einträge erstellt werden
    /// </summary>
    private bool m_first_time = true;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        m_listVisible = new List<bool>();
    }

    private void Update()
    {
        if (!UIPopup.AnyPopupVisible)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.EinstellungView.IsVisible)
            {
                ZuruckClick();
            }
            ViewManager.doMouseWheel(ViewManager.Instance.EinstellungView, ScrollView, 0.01f);
        }
    }

    /// <summary>
    /// * DE
    /// setzten der erstmaligen erstellung
    /// * EN
    /// set the content created first time
    /// </summary>
    public void SetFirstTime()
    {
        m_first_time = true;
    }

    /// <summary>
    /// * DE
    /// erstellung der einträge
    /// * EN
    /// create the entrys
    /// </summary>
    public void createContent()
    {
        if (m_first_time)
        {
            foreach (Transform child in ContentList)
            {
                Destroy(child.gameObject);
            }
            m_listVisible.Clear();

            CreateHeaderContent(0, "Mein Konto", "user");
            createContentUser();
            m_listVisible.Add(false);

            CreateHeaderContent(1, "App Einstellungen", "cog");
            createContentAppEinst();
            m_listVisible.Add(false);
            CreateHeaderContent(2, "Anzeige", "paint");
            createContentDisplay();
            m_listVisible.Add(false);
            CreateHeaderContent(3, "Kontakt", "home");
            createContentKunde();
            m_listVisible.Add(false);
            CreateHeaderContent(4, "Bestellfristen", "clock", false);
            m_listVisible.Add(false);
            CreateHeaderContent(5, "Feedback", "comment");
            createContentFeedback();
            m_listVisible.Add(false);
            CreateHeaderContent(6, "Infos & Impressum", "info2");
            createContentInfoApp();
            m_listVisible.Add(false);
            CreateHeaderContent(7, "über die App", "help");
            createContentUberApp();
            m_listVisible.Add(false);

            m_first_time = false;
        }
        else
        {
            for (int i = 0; i < m_listVisible.Count; i++)
            {
                m_listVisible[i] = false;
            }
            foreach (Transform trans in ContentList)
            {
                if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// * DE 
    /// zurück button
    /// * EN
    /// back button
    /// </summary>
    public void ZuruckClick()
    {
        ViewManager.Instance.EinstellungView.Hide(false);
        ViewManager.Instance.HauptMenuView.Show(false);
    }

    /// <summary>
    /// * DE
    /// erstellung eines content eintrags für expande
    /// * EN
    /// create a content entry for expanded
    /// </summary>
    /// <param name="p_function"></param>
    /// <param name="p_label"></param>
    /// <param name="p_image"></param>
    /// <param name="p_displayOpenImage"></param>
    public void CreateHeaderContent(int p_function, string p_label, string p_image, bool p_displayOpenImage = true)
    {
        GameObject l_cont = Instantiate(ContentHeaderPrefab, ContentList);
        l_cont.GetComponent<ContentEinstellungHeaderHolder>().SetData(p_label, p_image, p_displayOpenImage);
        l_cont.GetComponent<ContentEinstellungHeaderHolder>().Button.AddEventListener(p_function, KategorieClick);
    }

    /// <summary>
    /// * DE
    /// erstellung der anzeige einstellungen
    /// * EN
    /// creating the display settings
    /// </summary>
    public void createContentDisplay()
    {
        GameObject l_cont = Instantiate(ContentAnzeigePrefab, ContentList);
        l_cont.SetActive(false);
        l_cont.GetComponent<ContentAnzeigeEinstellung>().SetData(ThemeManager);
    }
    /// <summary>
    /// * DE
    /// erstellung der app einstellungen
    /// * EN
    /// creating the app settings
    /// </summary>
    public void createContentAppEinst()
    {
        GameObject l_cont = Instantiate(ContentAppEinstPrefab, ContentList);
        l_cont.SetActive(false);
        l_cont.GetComponent<ContentAppEinstellung>().SetData();
    }

    /// <summary>
    /// * DE
    /// erstellung der feedback einträge an die bäckerei
    /// * EN
    /// creating the feedback entrys to the bakery
    /// </summary>
    public void createContentFeedback()
    {
        GameObject l_contFeedback = Instantiate(ContentUberAppHeaderPrefab, ContentList);
        l_contFeedback.GetComponent<ContentUberAppHolder>().SetData(4, "Feedback an meine Bäckerei", "");
        l_contFeedback.SetActive(false);

        GameObject l_contHistorie = Instantiate(ContentUberAppHeaderPrefab, ContentList);
        l_contHistorie.GetComponent<ContentUberAppHolder>().SetData(5, "Feedback Historie", "");
        l_contHistorie.SetActive(false);
    }

    /// <summary>
    /// * DE
    /// erstellung der user daten
    /// * EN
    /// create the user data
    /// </summary>
    public void createContentUser()
    {
        GameObject l_cont = Instantiate(ContentUserInfoPrefab, ContentList);
        l_cont.SetActive(false);
        l_cont.GetComponent<ContentUserInfo>().SetData();
    }
    /// <summary>
    /// * DE
    /// erstellung der bäcker daten
    /// * EN
    /// create the bakery data
    /// </summary>
    public void createContentKunde()
    {
        GameObject l_cont = Instantiate(ContentKundePrefab, ContentList);
        l_cont.SetActive(false);
        l_cont.GetComponent<ContentZalnoVioKundeInfo>().SetData();
    }
    /// <summary>
    /// * DE
    /// erstellung der apps infos und über die app
    /// * EN
    /// Creating the app information and about the app
    /// </summary>
    public void createContentUberApp()
    {

        GameObject l_cont = Instantiate(ContentUberAppPrefab, ContentList);
        l_cont.SetActive(false);
        float l_height = ScrollView.viewport.rect.height - (m_anzahl_kategorie * 150);
        l_cont.GetComponent<RectTransform>().sizeDelta = new Vector2(l_cont.GetComponent<RectTransform>().sizeDelta.x, l_height);
        l_cont.GetComponent<ContentUberApp>().SetUberAppData();
    }
    /// <summary>
    /// * DE
    /// erstellung der über die app daten
    /// * EN
    /// Creating the creating about app data
    /// </summary>
    public void createContentInfoApp()
    {

        GameObject l_cont = Instantiate(ContentUberAppPrefab, ContentList);
        l_cont.SetActive(false);
        float l_height = ScrollView.viewport.rect.height - (m_anzahl_kategorie * 150);
        l_cont.GetComponent<RectTransform>().sizeDelta = new Vector2(l_cont.GetComponent<RectTransform>().sizeDelta.x, l_height);
        l_cont.GetComponent<ContentUberApp>().SetInfoData();
    }

    /// <summary>
    /// * DE
    /// ein ausklappen der einträge 
    /// (schließ alle anderen wenn offen)
    /// * EN
    /// collapse the entrys 
    /// (closes all others if open)
    /// </summary>
    /// <param name="p_function"></param>
    public void KategorieClick(int p_function)
    {
        m_listVisible[p_function] = !m_listVisible[p_function];
        for (int i = 0; i < m_listVisible.Count; i++)
        {
            if (i != p_function)
            {
                m_listVisible[i] = false;
            }
        }

        foreach (Transform trans in ContentList)
        {
            if (p_function == 0)
            {
                if (trans.GetComponent<ContentUserInfo>() != null)
                {
                    trans.gameObject.SetActive(m_listVisible[p_function]);
                }
                else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else if (p_function == 2)
            {
                if (trans.GetComponent<ContentAnzeigeEinstellung>() != null)
                {
                    trans.gameObject.SetActive(m_listVisible[p_function]);
                }
                else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else if (p_function == 3)
            {
                if (trans.GetComponent<ContentZalnoVioKundeInfo>() != null)
                {
                    trans.gameObject.SetActive(m_listVisible[p_function]);
                }
                else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else if (p_function == 5)
            {
                if (trans.GetComponent<ContentUberAppHolder>() != null)
                {
                    trans.gameObject.SetActive(m_listVisible[p_function]);
                }
                else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else if (p_function == 6 || p_function == 7)
            {
                if (trans.GetComponent<ContentUberApp>() != null)
                {
                    if (trans.GetComponent<ContentUberApp>().Typ == p_function)
                    {
                        trans.gameObject.SetActive(m_listVisible[p_function]);
                    }
                    else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
                else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }else if (p_function == 1)
            {
                if (trans.GetComponent<ContentAppEinstellung>() != null)
                {
                    trans.GetComponent<ContentAppEinstellung>().SetData();
                    trans.gameObject.SetActive(m_listVisible[p_function]);
                }
                else if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else if (p_function == 4)
            {
                BestellUhrzeitView.Instance.Show(false);
                if (trans.GetComponent<ContentEinstellungHeaderHolder>() == null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }

    }
}
