using System.Collections;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// * DE
/// Datenschutz View
/// * EN
/// Data protection View
/// </summary>
public class DatenschutzView : MonoBehaviour
{
    /// <summary>
    /// startobjekt flag
    /// </summary>
    public static DatenschutzView Instance;

    /// <summary>
    /// text feld
    /// </summary>
    public TMP_Text ContentText;
    /// <summary>
    /// scroll view
    /// </summary>
    public ScrollRect ScrollView;
    /// <summary>
    /// ok button
    /// </summary>
    public Button OKButton;
    /// <summary>
    /// check button flag
    /// </summary>
    private bool m_checkButton = false;
    /// <summary>
    /// content seite
    /// </summary>
    public GameObject ContentWebPrefab;
    /// <summary>
    /// content 
    /// </summary>
    public Transform ContentWeb;
    /// <summary>
    /// game object
    /// </summary>
    private GameObject m_obj;

    /// <summary>
    /// internets seite
    /// </summary>
    private UniWebView m_webView;
    private bool m_with_internet = false;

    private void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_checkButton && !OKButton.interactable && ScrollView.verticalNormalizedPosition <= 0)
        {
            OKButton.interactable = true;
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }


    /// <summary>
    /// * DE
    /// Datenschutz anzeigen
    /// * EN
    /// Show data protection
    /// </summary>
    public void showView()
    {
        // Each showing must be scrolled to the end again before OK can be pressed.
        m_checkButton = false;
        OKButton.interactable = false;
        /// <summary>
        /// Link speicherung
        /// </summary>
        string l_link = "";
        if (DALSALINConstant.CurrentKunde.Datenschutz.ToLower().StartsWith("<link="))
        {
            int l_intEnd = DALSALINConstant.CurrentKunde.Datenschutz.ToLower().IndexOf(">");
            l_link = DALSALINConstant.CurrentKunde.Datenschutz.Substring(7, l_intEnd - 8);
        }else if (DALSALINConstant.CurrentKunde.Datenschutz.ToLower().StartsWith("http"))
        {
            l_link = DALSALINConstant.CurrentKunde.Datenschutz;
        }
        if (!Utils.IsnullOrEmpty(l_link))
        {
            ContentWeb.gameObject.SetActive(false);
            ContentText.text = DALSALINConstant.CurrentKunde.Datenschutz;
            ScrollView.verticalNormalizedPosition = 1;
            StartCoroutine(SetCheckButton());
            ViewManager.Instance.DatenschutzView.Show(false);
            ViewManager.Instance.HauptMenuView.Hide(false);
        }
        else
        {
            ContentWeb.gameObject.SetActive(false);
            ContentText.text = DALSALINConstant.CurrentKunde.Datenschutz;
            ScrollView.verticalNormalizedPosition = 1;
            StartCoroutine(SetCheckButton());
            ViewManager.Instance.DatenschutzView.Show(false);
            ViewManager.Instance.HauptMenuView.Hide(false);

        }
    }
    /// <summary>
    /// * DE 
    /// Internet seite schließen
    /// * EN
    /// Internet page close
    /// </summary>
    private void InternetPageClose()
    {
        /// <summary>
        /// internetseite schließen
        /// </summary>
        if (m_with_internet)
        {
            try
            {
                if (m_obj != null)
                {
                    m_obj.SetActive(false);
                }
                if (m_webView != null)
                {
                    m_webView.Hide(false);
                    m_webView = null;
                }
            }
            catch (System.Exception)
            {
            }
            StartCoroutine(WaitAnclose());
        }
    }
    /// <summary>
    /// Enumerator
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitAnclose()
    {
        yield return new WaitForSeconds(0.2f);
    }
    /// <summary>
    /// * DE
    /// Internet seite geladen event
    /// * EN
    /// Inetrnet page finished event
    /// </summary>
    /// <param name="webView"></param>
    /// <param name="statusCode"></param>
    /// <param name="url"></param>
    void WebView_OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        UIPopupManager.ClearQueue(false);
    }
    /// <summary>
    /// Enumerator zum prüfen auf nach unten scrollen
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetCheckButton()
    {
        yield return new WaitForSeconds(1);
        m_checkButton = true;
    }
    /// <summary>
    /// * DE 
    /// OK Button in der full datenschutz anzeige
    /// * EN
    /// OK button in the full data protection display
    /// </summary>
    public void OKClick()
    {
        InternetPageClose();
        ViewManager.Instance.DatenschutzView.Hide(false);
        ViewManager.Instance.HauptMenuView.Show(false);
        /// <summary>
        /// setzen des User datenschutz datum
        /// </summary>
        DALSALINConstant.CurrentUser.Datenschutz_datum = System.DateTime.Today.ToShortDateString();
        DbManager.Instance.ImportUserDatenschutzDatum();

        /// <summary>
        /// ansicht überprüfen
        /// </summary>
        ViewManager.Instance.DatenschutzView.Hide(false);
        ViewManager.Instance.HauptMenuView.Show(false);
        MainMenuView.Instance.DatenschutzEnd();
    }
    /// <summary>
    /// * DE 
    /// Cancel Button in der full datenschutz anzeige
    /// * EN
    /// Cancel button in the full data protection display
    /// </summary>
    public void CancelClick()
    {
        InternetPageClose();
        DbManager.Instance.OnStart = true;
        ViewManager.Instance.LoginView.Show(false);
        ViewManager.Instance.DatenschutzView.Hide(false);
    }
}
