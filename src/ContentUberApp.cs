/*
 * Builds an about or info list by instantiating one header prefab per entry under ContentList and
 * handing each its label, detail text and click type. SetUberAppData adds a fixed manufacturer
 * block with the app version, up to six entries from the current app info and two feedback
 * entries; SetInfoData adds up to three legal texts and two extra entries from the current
 * customer. Each call records which list was built in m_typ, exposed as Typ. Neither method
 * removes earlier items, so repeated calls append to the list.
 */
using UnityEngine;
using TMPro;
using Doozy.Engine.UI;
using Newtonsoft.Json;
using UnityEngine.UI;
using System;
public class ContentUberApp : MonoBehaviour
{
    public Transform ContentList;
    public GameObject ContentHeaderPrefab;
    /// <summary>
    /// 7 after SetUberAppData, 6 after SetInfoData, 0 until either runs.
    /// </summary>
    private int m_typ;
    public void SetUberAppData()
    {
        m_typ = 7;
        // The block is built with TextMeshPro rich text tags for size, centring and bold, uses
        // CRLF line breaks, and ends with Application.version.
        string herstellerData = "<size=120%><align=center><b>Muster Entwicklung AG</b>\r\n";
        herstellerData = herstellerData + "<b>Beispiel Vertrieb AG</b></size>\r\n\r\n\r\n";
        herstellerData = herstellerData + "Adresse: Musterweg 1, 12345 Musterstadt\r\n";
        herstellerData = herstellerData + " E-Mail: support@hersteller.example\r\n\r\n";
        herstellerData = herstellerData + "\r\n<b>Copyright (c) Muster Entwicklung 2021</b>";
        herstellerData = herstellerData + "\r\n";
        herstellerData = herstellerData + "\r\n<b>App Version:" + Application.version +"</b></align>";
        CreateHeaderContent("Hersteller", herstellerData);
        // Each numbered pair is added only when both label and text are non-empty; a label without
        // text, or text without label, is skipped. Entries appear in numbering order.
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoLab1) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoText1))
        {
            CreateHeaderContent(DALSALINConstant.CurrentAppInfo.InfoLab1, DALSALINConstant.CurrentAppInfo.InfoText1);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoLab2) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoText2))
        {
            CreateHeaderContent(DALSALINConstant.CurrentAppInfo.InfoLab2, DALSALINConstant.CurrentAppInfo.InfoText2);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoLab3) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoText3))
        {
            CreateHeaderContent(DALSALINConstant.CurrentAppInfo.InfoLab3, DALSALINConstant.CurrentAppInfo.InfoText3);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoLab4) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoText4))
        {
            CreateHeaderContent(DALSALINConstant.CurrentAppInfo.InfoLab4, DALSALINConstant.CurrentAppInfo.InfoText4);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoLab5) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoText5))
        {
            CreateHeaderContent(DALSALINConstant.CurrentAppInfo.InfoLab5, DALSALINConstant.CurrentAppInfo.InfoText5);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoLab6) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentAppInfo.InfoText6))
        {
            CreateHeaderContent(DALSALINConstant.CurrentAppInfo.InfoLab6, DALSALINConstant.CurrentAppInfo.InfoText6);
        }
        // Type 2 opens the feedback popup and type 3 the feedback history when clicked; their
        // detail text is empty.
        CreateHeaderContent("Feedback zur App", "", 2);
        CreateHeaderContent("Feedback zur App Historie", "", 3);
    }

    public void SetInfoData()
    {
        m_typ = 6;
        // The three legal texts need only their own text because their labels are fixed here; the
        // extra entries need both label and text.
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.Datenschutz))
        {
            CreateHeaderContent("Hinweise zur Datenschutzverordnung", DALSALINConstant.CurrentKunde.Datenschutz);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.Impressum))
        {
            CreateHeaderContent("Impressum", DALSALINConstant.CurrentKunde.Impressum);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.Agb))
        {
            CreateHeaderContent("AGB", DALSALINConstant.CurrentKunde.Agb);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MoreInfoLab1) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MoreInfoText1))
        {
            CreateHeaderContent(DALSALINConstant.CurrentKunde.MoreInfoLab1, DALSALINConstant.CurrentKunde.MoreInfoText1);
        }
        if (!Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MoreInfoLab2) && !Utils.IsnullOrEmpty(DALSALINConstant.CurrentKunde.MoreInfoText2))
        {
            CreateHeaderContent(DALSALINConstant.CurrentKunde.MoreInfoLab2, DALSALINConstant.CurrentKunde.MoreInfoText2);
        }
    }

    public int Typ { get => m_typ; }

    /// <summary>
    /// Overload for plain entries: type 0, which opens the detail view with p_detail on click.
    /// </summary>
    public void CreateHeaderContent(string p_label, string p_detail)
    {
        var newItem = Instantiate(ContentHeaderPrefab, ContentList);
        ContentUberAppHolder holder = newItem.GetComponent<ContentUberAppHolder>();
        holder.SetData(0, p_label, p_detail);
    }
    /// <summary>
    /// Same, with an explicit click type for ContentUberAppHolder.Click.
    /// </summary>
    public void CreateHeaderContent(string p_label, string p_detail, int p_typ)
    {
        var newItem = Instantiate(ContentHeaderPrefab, ContentList);
        ContentUberAppHolder holder = newItem.GetComponent<ContentUberAppHolder>();
        holder.SetData(p_typ, p_label, p_detail);
    }
}
