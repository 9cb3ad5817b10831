/*
 * Builds and runs an article filter panel. CreateContent fills ContentList once, with a header
 * prefab for each filter kind followed by its rows: kind 1 is article groups, 2 allergens, 3
 * alternative filters and 4 delivery days. The selection lives in m_list as ArtikelFilterContent
 * entries keyed by Function and Value, plus Detail for kind 3. Each row click or toggle updates
 * the row, its header's count and m_list together. KategorieClicked opens one section at a time
 * and animates the Container height with DOTween. Swiping a header or clearFilterClick resets
 * selections, and OkClick hands m_list to ArtikelSuchen.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Exposes the live instance through the static Instance, which Awake sets and OnDestroy clears.
/// </summary>
public class ArtikelFilterView : MonoBehaviour
{
    public Transform ContentList;
    public GameObject Container;
    public GameObject ContentKategoriePrefab;
    public GameObject ContentArtikelGruppePrefab;
    public GameObject ContentAllergiePrefab;
    public GameObject ContentArtAttributPrefab;
    public GameObject ContentLiefertag;

    /// <summary>
    /// Height added for each group or attribute row when its section opens, e.g. 4 rows add 500.
    /// </summary>
    private float m_contentSize = 125f;
    /// <summary>
    /// Container height while no section is open. CreateContent raises it by m_contentSize when
    /// alternative filters exist, and every closing click animates back to it.
    /// </summary>
    private float m_ori_size = 600f;
    public static ArtikelFilterView Instance;
    /// <summary>
    /// Current selection. After CreateContent with a non-empty list, this is the same object the
    /// caller passed, so row clicks edit that list directly.
    /// </summary>
    private List<ArtikelFilterContent> m_list;

    /// <summary>
    /// Open state of each section. KategorieClicked flips the clicked one and sets the others
    /// false, so opening a section closes the rest.
    /// </summary>
    private bool m_allergie_visible = false;
    private bool m_gruppe_visble = false;
    private bool m_attribut_visible = false;
    private bool m_liefertag_visible = false;
    /// <summary>
    /// Upper bound for the animated Container height.
    /// </summary>
    private float m_max_size;
    /// <summary>
    /// Stays true until Update has hidden the allergen block once.
    /// </summary>
    private bool m_first_time = true;

    /// <summary>
    /// True while a reset runs, so OnLiefertagSwitch ignores the onValueChanged events raised when
    /// the delivery-day toggles are reset.
    /// </summary>
    private bool m_onClear;
    /// <summary>
    /// Position of the last left-button press, compared in isMouseOK with the pointer position at
    /// click time.
    /// </summary>
    private Vector3 m_mouseDownPosition;

    /// <summary>
    /// Allowed pointer movement in pixels on each axis between press and click.
    /// </summary>
    private int m_mouse_toleranz = 5;
    
    void Awake()
    {
        Instance = this;
        m_list = new List<ArtikelFilterContent>();
        m_max_size = Screen.safeArea.height - 30;
        // The cap in effect is this fixed 1600, which replaces the safe-area-based value set just
        // above.
        m_max_size = 1600;
    }

    /// <summary>
    /// Removes the listeners that createLiefertagContent added to the delivery-day toggles, then
    /// clears the static Instance.
    /// </summary>
    private void OnDestroy()
    {
        foreach (Transform t in ContentList)
        {
            if (t.GetComponent<ContentArtikelLiefertagFilter>() != null)
            {
                for (int i = 0; i < t.GetComponent<ContentArtikelLiefertagFilter>().ListToggle.Count; i++)
                {
                    t.GetComponent<ContentArtikelLiefertagFilter>().ListToggle[i].UnityToggle.onValueChanged.RemoveAllListeners();
                }
            }
        }
        Instance = null;

    }

    void Update()
    {
        // Records every left-button press so isMouseOK can tell a tap from a drag.
        if (Input.GetMouseButtonDown(0))
        {
            m_mouseDownPosition = Input.mousePosition;
        }
        // createAllergieContent leaves the allergen block active. It is hidden here on the first
        // frame LayoutUtility reports a non-zero preferred height for it. m_first_time only turns
        // false at that point, so the check repeats every frame until then.
        if (m_first_time == true)
        {
            //disable Kategorie Allergie on first start
            foreach (Transform t in ContentList)
            {
                if (t.GetComponent<ContentArtikelAllergeneFilter>() != null)
                {
                    if (LayoutUtility.GetPreferredHeight(t.GetComponent<RectTransform>()) != 0)
                    {
                        t.gameObject.SetActive(false);
                        m_first_time = false;
                        break;
                    }
                }
            }
        }
       
    }

    /// <summary>
    /// Returns true when the pointer is within m_mouse_toleranz of the press position on both axes.
    /// A press at (100,200) with a click at (104,196) passes, while (106,200) fails, so a swipe on
    /// a header does not open it.
    /// </summary>
    private bool isMouseOK()
    {
        bool ret = false;
        if ((m_mouseDownPosition.x <= Input.mousePosition.x + m_mouse_toleranz) && (m_mouseDownPosition.x >= Input.mousePosition.x - m_mouse_toleranz) && (m_mouseDownPosition.y <= Input.mousePosition.y + m_mouse_toleranz) && (m_mouseDownPosition.y >= Input.mousePosition.y - m_mouse_toleranz))
        {
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Builds the panel only when ContentList has no children, so repeated calls keep the existing
    /// rows and their states; p_list preselects rows.
    /// </summary>
    public void CreateContent(List<ArtikelFilterContent> p_list)
    {
        //gehe soe vor:
        //1) jede kategorie hat einen kopf (ein prefab) und nach ein einklappender Content
        //2) Wenn Kategorie einmal aufgeklappt wird, dann bleibt der Content enthalten (visible = true/false)
        //2.1) Nur wenn Parent geloescht wird, dann bleibt Content entfern
        int anzahlKategorie = 0;
        int anzahlAllergene = 0;
        int anzahlAlternativFilter = 0;
        int anzahlLiefertag = 0;

        if (ContentList.childCount == 0)
        {
            // Counts the selected entries per Function for the header badges. The counts stay zero
            // when p_list is null or empty, which also keeps the later loops over p_list from
            // running.
            if (p_list != null && p_list.Count > 0)
            {
                // Shares the caller's list instead of copying it. With a null or empty p_list,
                // m_list keeps its previous list.
                m_list = p_list;
                foreach (ArtikelFilterContent content in m_list)
                {
                    if (content.Function == 1)
                        anzahlKategorie++;
                    else if (content.Function == 2)
                        anzahlAllergene++;
                    else if (content.Function == 3)
                        anzahlAlternativFilter++;
                    else if (content.Function == 4)
                        anzahlLiefertag++;
                }
            }
                
            //Artikelgruppe
            bool isChecked = false;
            bool first_time = true;
            // The group header is created on the first active artgrp entry, so no header appears
            // when there are none. Each row is checked if p_list holds a Function 1 entry with its
            // Id.
            foreach (Stammdaten s in DALSALINConstant.AlleStammdaten.Where(x => x.Typ == "artgrp" && x.kz_atkiv == true))
            {
                if (first_time)
                {
                    //Kategorie Artikelgruppe
                    createKategorieContent(1, "Kategorie", anzahlKategorie);
                    first_time = false;
                }
                isChecked = false;
                if (anzahlKategorie > 0)
                {
                    foreach (ArtikelFilterContent content in p_list)
                    {
                        if (content.Function == 1 && content.Value == s.Id)
                        {
                            isChecked = true;
                            break;
                        }
                    }

                }
                createArtikelGruppeContent(s.Id, s.Bezeichnung, isChecked);
            }

            //Kategorie Allergene
            createKategorieContent(2, "Allergene", anzahlAllergene);
            // Allergen and delivery-day headers are created unconditionally. Each block lands
            // right after its header because Instantiate under ContentList appends it as the last
            // child.
            createAllergieContent();

            //Liefertage
            createKategorieContent(4, "Liefertage", anzahlLiefertag);
            createLiefertagContent();

            //Artikelsontige Attribute und Artikelzuordnungen
            //Zusammenfügen und sortieren
            List<ArtikelFilterContent> tmp_list = new List<ArtikelFilterContent>();
            // Alternative filters merge up to five sources, each tagged in Detail: SA for other
            // attributes, ZD for assignments, VEGE only for customers with KzVege, and the fixed
            // ALKOHOL and BIO entries for customers with KzAlkohol or KzBio.
            if (DALSALINConstant.AlleArtikelSonstigeAttribut.Count > 0)
            {
                foreach (ArtikelSonstigeAttribute attribut in  DALSALINConstant.AlleArtikelSonstigeAttribut)
                {
                    tmp_list.Add(new ArtikelFilterContent(3,Utils.StringParse(attribut.Id),attribut.Bezeichnung, "SA"));
                }
            }
            
            if (DALSALINConstant.AlleArtikelZuordnung.Count() > 0)
            {
                foreach (Stammdaten s in DALSALINConstant.AlleArtikelZuordnung)
                {
                    tmp_list.Add(new ArtikelFilterContent(3, Utils.StringParse(s.Id), s.Bezeichnung, "ZD"));
                }
            }
            if (DALSALINConstant.CurrentKunde.KzVege && DALSALINConstant.AlleArtikelVege.Count() > 0)
            {
                foreach (Stammdaten s in DALSALINConstant.AlleArtikelVege)
                {
                    tmp_list.Add(new ArtikelFilterContent(3, Utils.StringParse(s.Id), s.Bezeichnung, "VEGE"));
                }
            }

            if (DALSALINConstant.CurrentKunde.KzAlkohol)
            {
                tmp_list.Add(new ArtikelFilterContent(3, "#KZ_ALKOHOL#", "Enthält Alkohol", "ALKOHOL"));
            }

            if (DALSALINConstant.CurrentKunde.KzBio)
            {
                tmp_list.Add(new ArtikelFilterContent(3, "#KZ_BIO#", "Bioprodukt", "BIO"));
            }

            if (tmp_list.Count > 0)
            {
                // The merged entries are shown sorted by Bezeichnung, so rows from different
                // sources interleave.
                var sorted_by_bezeichnung = tmp_list.OrderBy(x => x.Bezeichnung);
                isChecked = false;
                first_time = true;
                foreach (ArtikelFilterContent content in sorted_by_bezeichnung)
                {
                    if (first_time)
                    {
                        //Kategorie Alternative Filter
                        createKategorieContent(3, "Alternative Filter", anzahlAlternativFilter);
                        first_time = false;
                    }
                    isChecked = false;
                    // A row counts as selected only when both Value and Detail match, so equal IDs
                    // from different sources stay apart.
                    if (anzahlAlternativFilter > 0 )
                    {
                        foreach (ArtikelFilterContent content2 in p_list)
                        {
                            if (content2.Function == 3 && content2.Value == Utils.StringParse(content.Value) && content2.Detail == content.Detail)
                            {
                                isChecked = true;
                                break;
                            }
                        }

                    }
                    createArtAttributContent(Utils.StringParse(content.Value), content.Bezeichnung, isChecked, content.Detail);
                }
                // When alternative filters exist, the base height grows by one row, from 600 to
                // 725 on the first build, applied instantly through a zero-duration tween.
                m_ori_size += m_contentSize;
                Container.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Container.GetComponent<RectTransform>().sizeDelta.x, m_ori_size), 0f);
            }
        }
        
    }

    /// <summary>
    /// Creates a section header and wires it with the section's Function number. A click goes to
    /// KategorieClicked, a finished swipe to OnEndDrag, and its delete button to OnFilterDelete.
    /// The second swipe button is switched off.
    /// </summary>
    private void createKategorieContent(int p_function, string p_text,int p_anzahl)
    {
        GameObject kategorieContentObj = Instantiate(ContentKategoriePrefab, ContentList);
        kategorieContentObj.GetComponent<ContentKategorieArtikelFilter>().SetData(p_function,p_text,p_anzahl);

        kategorieContentObj.GetComponent<ContentKategorieArtikelFilter>().Button.AddEventListener(p_function, KategorieClicked);
        kategorieContentObj.GetComponent<ContentKategorieArtikelFilter>().Button.GetComponent<SwipeToDelete>().DisplayButton2 = false;
        kategorieContentObj.GetComponent<ContentKategorieArtikelFilter>().Button.GetComponent<SwipeToDelete>().AddEventSwipeEndListener(p_function, OnEndDrag);
        kategorieContentObj.GetComponent<ContentKategorieArtikelFilter>().Button.GetComponent<SwipeToDelete>().DeleteButton.AddEventListener2(p_function, kategorieContentObj.GetComponent<ContentKategorieArtikelFilter>().Button, OnFilterDelete);
    }

    /// <summary>
    /// Delete-button handler: clears the section the same way a swipe does, then reinitialises the
    /// header's swipe component.
    /// </summary>
    private void OnFilterDelete(int p_function, Button p_obj)
    {
        OnEndDrag(p_function);
        p_obj.GetComponent<SwipeToDelete>().ReinitAll();
    }

    /// <summary>
    /// Clears every selection of one section. It resets the matching header's count, unchecks the
    /// rows or resets the block of that kind, and drops every m_list entry with that Function.
    /// m_onClear is held true throughout, so toggle callbacks do not add or remove entries in the
    /// meantime.
    /// </summary>
    private void OnEndDrag (int p_function)
    {
        m_onClear = true;
        foreach (Transform t in ContentList)
        {
            if (t && t.GetComponent<ContentKategorieArtikelFilter>() != null && t.GetComponent<ContentKategorieArtikelFilter>().Function == p_function)
            {
                t.GetComponent<ContentKategorieArtikelFilter>().ResetAnzahl();
            }
            if (p_function == 1)    //Artikelgruppe
            {
                if (t.GetComponent<ContentArtikelGruppeHolder>() != null)
                {
                    t.GetComponent<ContentArtikelGruppeHolder>().SetCheck(false);
                }
            }
            else if (p_function == 2)   //Allergene
            {
                if (t.GetComponent<ContentArtikelAllergeneFilter>() != null)
                {
                    t.GetComponent<ContentArtikelAllergeneFilter>().resetAllAllergene();
                }
            }
            else if (p_function == 3)   //Artikelsonstige Attribute
            {
                if (t.GetComponent<ContentArtAttributHolder>() != null)
                {
                    t.GetComponent<ContentArtAttributHolder>().SetCheck(false);
                }
            }
            else if (p_function == 4)   //Liefertag
            {
                if (t.GetComponent<ContentArtikelLiefertagFilter>() != null)
                {
                    t.GetComponent<ContentArtikelLiefertagFilter>().resetAllLiefertag();
                }
            }
        }
        // Walks backwards so that RemoveAt does not shift entries that are still to be checked.
        for (int i = m_list.Count - 1; i >= 0; i--)
        {
            if (m_list[i].Function == p_function)
            {
                m_list.RemoveAt(i);
            }
        }
        m_onClear = false;
    }

    /// <summary>
    /// Opens or closes one section and animates the Container height to fit. It runs only when
    /// isMouseOK confirms the press did not move. Opening a section hides whichever other section
    /// was open.
    /// </summary>
    private void KategorieClicked(int p_function)
    {
        if (isMouseOK() == true)
        {
            float new_size = 0;
            if (p_function == 1)   //Artikelgruppe
            {
                m_gruppe_visble = !m_gruppe_visble;
                foreach (Transform t in ContentList)
                {
                    if (t.GetComponent<ContentArtikelGruppeHolder>() != null)
                    {
                        new_size += m_contentSize;
                        t.gameObject.SetActive(m_gruppe_visble);
                    }
                    else if (m_allergie_visible && t.GetComponent<ContentArtikelAllergeneFilter>() != null)
                    {
                        m_allergie_visible = false;
                        t.gameObject.SetActive(false);
                    }
                    else if (m_attribut_visible && t.GetComponent<ContentArtAttributHolder>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (m_liefertag_visible && t.GetComponent<ContentArtikelLiefertagFilter>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }
                }
                m_attribut_visible = false;
                m_liefertag_visible = false;
                if (m_gruppe_visble == false)
                {
                    //tweening ruecksitz
                    new_size = m_ori_size;
                }
                else
                {
                    // An open group section is one m_contentSize per group row plus m_ori_size,
                    // e.g. 6 rows give 6*125+600 = 1350. Closing falls back to m_ori_size.
                    new_size += m_ori_size;
                }
            }
            else if (p_function == 2)   //Allergene
            {
                m_allergie_visible = !m_allergie_visible;
                foreach (Transform t in ContentList)
                {
                    if (t.GetComponent<ContentArtikelGruppeHolder>() != null && m_gruppe_visble)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (t.GetComponent<ContentArtikelAllergeneFilter>() != null)
                    {
                        t.gameObject.SetActive(m_allergie_visible);
                        // The open allergen height is the block's measured preferred height plus
                        // 50 for its header; m_ori_size is added below.
                        new_size = LayoutUtility.GetPreferredHeight(t.GetComponent<RectTransform>()) + 50; // 50 = Kategorieheight
                    }
                    else if (m_attribut_visible && t.GetComponent<ContentArtAttributHolder>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (m_liefertag_visible && t.GetComponent<ContentArtikelLiefertagFilter>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }

                }
                m_gruppe_visble = false;
                m_attribut_visible = false;
                m_liefertag_visible = false;
                if (m_allergie_visible == false)
                {
                    new_size = m_ori_size;
                }
                else
                {
                    new_size += m_ori_size;
                }
            }
            else if (p_function == 3)   //Artikelsonstige Attribute
            {
                m_attribut_visible = !m_attribut_visible;
                foreach (Transform t in ContentList)
                {
                    if (m_gruppe_visble && t.GetComponent<ContentArtikelGruppeHolder>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (m_allergie_visible && t.GetComponent<ContentArtikelAllergeneFilter>() != null)
                    {
                        m_allergie_visible = false;
                        t.gameObject.SetActive(false);
                    }
                    else if (t.GetComponent<ContentArtAttributHolder>() != null)
                    {
                        // Attribute rows are sized like group rows, at 125 each on top of
                        // m_ori_size.
                        new_size += m_contentSize;
                        t.gameObject.SetActive(m_attribut_visible);
                    }
                    else if (m_liefertag_visible && t.GetComponent<ContentArtikelLiefertagFilter>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }

                }
                m_gruppe_visble = false;
                m_liefertag_visible = false;
                if (m_attribut_visible == false)
                {
                    new_size = m_ori_size;
                }
                else
                {
                    new_size += m_ori_size;
                }
            }
            else if (p_function == 4)   //Liefertage
            {
                m_liefertag_visible = !m_liefertag_visible;
                foreach (Transform t in ContentList)
                {
                    if (m_gruppe_visble && t.GetComponent<ContentArtikelGruppeHolder>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (m_allergie_visible && t.GetComponent<ContentArtikelAllergeneFilter>() != null)
                    {
                        m_allergie_visible = false;
                        t.gameObject.SetActive(false);
                    }
                    else if (m_attribut_visible && t.GetComponent<ContentArtAttributHolder>() != null)
                    {
                        t.gameObject.SetActive(false);
                    }
                    else if (t.GetComponent<ContentArtikelLiefertagFilter>() != null)
                    {
                        t.gameObject.SetActive(m_liefertag_visible);
                        // Delivery days use a fixed 950. An open section totals 950+600 = 1550, or
                        // 1675 capped to 1600 when the base is 725.
                        new_size = 800 + 150;  //eingestellt auf fixn Content + Schwankung von 150 bei Achtung Bold-Check
                    }

                }
                m_gruppe_visble = false;
                m_attribut_visible = false;
                if (m_liefertag_visible == false)
                {
                    new_size = m_ori_size;
                }
                else
                {
                    new_size += m_ori_size;
                }
            }

            // Clamps the height to m_max_size, e.g. 10 group rows give 1850 and are cut to 1600.
            // Then it tweens over 0.3 seconds, keeping the current width.
            if (new_size > m_max_size)
            {
                new_size = m_max_size;
            }
            Container.GetComponent<RectTransform>().DOSizeDelta(new Vector2(Container.GetComponent<RectTransform>().sizeDelta.x, new_size), 0.3f);
        }
    }

    /// <summary>
    /// Toggles one article-group row. It reports the new state to the group header's SetAnzahl,
    /// flips the row's check, and adds or removes the Function 1 entry for the row's ID in m_list.
    /// </summary>
    private void ArtikelGruppeClicked(GameObject p_obj)
    {
        bool isChecked = p_obj.GetComponent<ContentArtikelGruppeHolder>().isChecked();
        //create pseudo-click - gleiche code wie in cliecked
        foreach (Transform t in ContentList)
        {
            if (t.GetComponent<ContentKategorieArtikelFilter>() != null)
            {

                if (t.GetComponent<ContentKategorieArtikelFilter>().Function == 1)
                {
                    // Passes the state after the click, hence the negation of the value read
                    // before it.
                    t.GetComponent<ContentKategorieArtikelFilter>().SetAnzahl(!isChecked);
                    break;
                }
            }
        }
        isChecked = !isChecked;
        p_obj.GetComponent<ContentArtikelGruppeHolder>().SetCheck(isChecked);
        if (isChecked == false)
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_list[i].Function == 1 && m_list[i].Value == p_obj.GetComponent<ContentArtikelGruppeHolder>().ID)
                {
                    m_list.RemoveAt(i);
                }
            }
        }
        else
        {
            m_list.Add(new ArtikelFilterContent(1, p_obj.GetComponent<ContentArtikelGruppeHolder>().ID));
        }
    }

    /// <summary>
    /// Works like ArtikelGruppeClicked for attribute rows, but m_list entries are matched and
    /// created with the row's Detail as well, and with an empty Bezeichnung.
    /// </summary>
    private void ArtAttributClicked(GameObject p_obj)
    {
        bool isChecked = p_obj.GetComponent<ContentArtAttributHolder>().isChecked();
        //create pseudo-click - gleiche code wie in cliecked
        foreach (Transform t in ContentList)
        {
            if (t.GetComponent<ContentKategorieArtikelFilter>() != null)
            {
                if (t.GetComponent<ContentKategorieArtikelFilter>().Function == 3)
                {
                    t.GetComponent<ContentKategorieArtikelFilter>().SetAnzahl(!isChecked);
                    break;
                }
            }
        }
        isChecked = !isChecked;
        p_obj.GetComponent<ContentArtAttributHolder>().SetCheck(isChecked);
        if (isChecked == false)
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_list[i].Function == 3 && m_list[i].Value == p_obj.GetComponent<ContentArtAttributHolder>().ID && m_list[i].Detail == p_obj.GetComponent<ContentArtAttributHolder>().Detail)
                {
                    m_list.RemoveAt(i);
                }
            }
        }
        else
        {
            m_list.Add(new ArtikelFilterContent(3, p_obj.GetComponent<ContentArtAttributHolder>().ID,"",p_obj.GetComponent<ContentArtAttributHolder>().Detail));
        }
    }

    /// <summary>
    /// Group rows start hidden; KategorieClicked shows them when the group section opens.
    /// </summary>
    private void createArtikelGruppeContent(string p_id, string p_text, bool p_checked)
    {
        GameObject artikelContentObj = Instantiate(ContentArtikelGruppePrefab, ContentList);
        artikelContentObj.SetActive(false);
        artikelContentObj.GetComponent<ContentArtikelGruppeHolder>().SetData(p_id, p_text, p_checked);

        artikelContentObj.GetComponent<ContentArtikelGruppeHolder>().Button.AddEventListener(artikelContentObj, ArtikelGruppeClicked);
    }

    /// <summary>
    /// Attribute rows start hidden and carry their source tag in Detail for later matching.
    /// </summary>
    private void createArtAttributContent(string p_id, string p_text, bool p_checked, string p_detail)
    {
        GameObject artAttributContentObj = Instantiate(ContentArtAttributPrefab, ContentList);
        artAttributContentObj.SetActive(false);
        artAttributContentObj.GetComponent<ContentArtAttributHolder>().SetData(p_id, p_text, p_checked, p_detail);

        artAttributContentObj.GetComponent<ContentArtAttributHolder>().Button.AddEventListener(artAttributContentObj, ArtAttributClicked);
    }

    /// <summary>
    /// Creates the delivery-day block hidden and names its toggles t0, t1 and so on by position. It
    /// switches on those with a matching Function 4 entry in m_list and wires each toggle to
    /// OnLiefertagSwitch.
    /// </summary>
    private void createLiefertagContent()
    {
        GameObject liefertagContentObj = Instantiate(ContentLiefertag, ContentList);
        liefertagContentObj.SetActive(false);

        int tagIndex = 0;
        foreach (SwitchToggle s in liefertagContentObj.GetComponent<ContentArtikelLiefertagFilter>().ListToggle)
        {
            if (m_list != null)
            {
                for (int i = 0; i < m_list.Count; i++)
                {
                    if (m_list[i].Function == 4 && m_list[i].Value == "t" + tagIndex.ToString())
                    {
                        // isOn is set before the listener below is added, so preselection does not
                        // raise OnLiefertagSwitch or add a duplicate entry.
                        s.UnityToggle.isOn = true;
                    }
                }
            }
            s.UnityToggle.name = "t" + tagIndex.ToString();
            // The lambda captures this iteration's toggle, so each listener reports its own
            // toggle. OnDestroy removes these listeners.
            s.UnityToggle.onValueChanged.AddListener((bool isOn) => { OnLiefertagSwitch(s.UnityToggle); });

            tagIndex++;
        }
    }

    /// <summary>
    /// Handles a delivery-day toggle unless a reset is running. It passes the new state to the
    /// delivery-day header's SetAnzahl and adds or removes the entry whose Value is the toggle's
    /// name, e.g. t2.
    /// </summary>
    private void OnLiefertagSwitch(Toggle p_toogle)
    {
        if (m_onClear == false)
        {
            foreach (Transform t in ContentList)
            {
                if (t.GetComponent<ContentKategorieArtikelFilter>() != null)
                {

                    if (t.GetComponent<ContentKategorieArtikelFilter>().Function == 4)
                    {
                        t.GetComponent<ContentKategorieArtikelFilter>().SetAnzahl(p_toogle.isOn);
                    }
                }
            }
            if (p_toogle.isOn == false)
            {
                for (int i = 0; i < m_list.Count; i++)
                {
                    if (m_list[i].Function == 4 && m_list[i].Value == p_toogle.name)
                    {
                        m_list.RemoveAt(i);
                    }
                }
            }
            else
            {
                m_list.Add(new ArtikelFilterContent(4, p_toogle.name));
            }
        }
    }

    /// <summary>
    /// Creates the allergen block active, unlike the other row prefabs; Update hides it later. Each
    /// button's value is its name without the Button_ prefix, e.g. Button_X gives X. Buttons with a
    /// matching Function 2 entry are preselected through setAllergene, then every button is wired
    /// to AllergeneButtonClick.
    /// </summary>
    private void createAllergieContent()
    {
        GameObject allergieContentObj = Instantiate(ContentAllergiePrefab, ContentList);
        allergieContentObj.SetActive(true);

        foreach (Button b in allergieContentObj.GetComponent<ContentArtikelAllergeneFilter>().Buttons)
        {
            if (m_list != null)
            {
                for (int i = 0; i < m_list.Count; i++)
                {
                    if (m_list[i].Function == 2 && m_list[i].Value == b.name.Replace("Button_", ""))
                    {
                        allergieContentObj.GetComponent<ContentArtikelAllergeneFilter>().setAllergene(b);
                    }
                }
            }
            b.AddEventListener2(allergieContentObj, b, AllergeneButtonClick);
        }
    }

    private void AllergeneButtonClick(GameObject p_prefab, Button p_button)
    {
        // setAllergene's return value is taken as the button's new selected state. It drives both
        // the header count and whether the Function 2 entry is added or removed.
        bool set = p_prefab.GetComponent<ContentArtikelAllergeneFilter>().setAllergene(p_button);

        foreach (Transform t in ContentList)
        {
            if (t.GetComponent<ContentKategorieArtikelFilter>() != null)
            {

                if (t.GetComponent<ContentKategorieArtikelFilter>().Function == 2)
                {
                    t.GetComponent<ContentKategorieArtikelFilter>().SetAnzahl(set);
                }
            }
        }

        if (set == false)
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_list[i].Function == 2 && m_list[i].Value == p_button.name.Replace("Button_", ""))
                {
                    m_list.RemoveAt(i);
                }
            }
        }
        else
        {
            m_list.Add(new ArtikelFilterContent(2, p_button.name.Replace("Button_", "")));
        }
    }

    /// <summary>
    /// Resets every header count and every row of all sections, with m_onClear suppressing
    /// delivery-day callbacks, then empties m_list. When m_list is the list passed to
    /// CreateContent, that caller's list is emptied as well.
    /// </summary>
    public void clearFilterClick()
    {
        m_onClear = true;
        foreach (Transform t in ContentList)
        {

            if (t.GetComponent<ContentKategorieArtikelFilter>() != null)
            {
                t.GetComponent<ContentKategorieArtikelFilter>().ResetAnzahl();
            }
            else if (t.GetComponent<ContentArtikelAllergeneFilter>() != null)
            {
                t.GetComponent<ContentArtikelAllergeneFilter>().resetAllAllergene();
            }
            else if (t.GetComponent<ContentArtikelGruppeHolder>() != null)
            {
                t.GetComponent<ContentArtikelGruppeHolder>().SetCheck(false);
            }
            else if (t.GetComponent<ContentArtAttributHolder>() != null)
            {
                t.GetComponent<ContentArtAttributHolder>().SetCheck(false);
            }
            else if (t.GetComponent<ContentArtikelLiefertagFilter>() != null)
            {
                t.GetComponent<ContentArtikelLiefertagFilter>().resetAllLiefertag();
            }
        }
        m_onClear = false;
        m_list.Clear();
    }

    /// <summary>
    /// Passes the current selection, the same m_list object, to ArtikelSuchen when closing the
    /// filter.
    /// </summary>
    public void OkClick()
    {
        ArtikelSuchen.Instance.closeFilter(m_list);
    }
}
