/*
 * Shows a web page in an embedded UniWebView and goes back to the calling view when closed.
 * setLinkData records the caller tag, places the web view prefab under Content, sizes it to the
 * safe area and starts loading. When the page finishes loading, the popup queue is cleared. Back
 * and Escape both run zurueckClick, which destroys the web view and then, after a short delay,
 * hides this view and shows the view that matches the caller tag.
 */
using Doozy.Engine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InternetPageView : MonoBehaviour
{
    public static InternetPageView Instance;
    public TMP_Text Title;
    string m_from;
    string m_link;

    UniWebView m_webView;
    public GameObject ContentPrefab;
    public Transform Content;
    public GameObject FooterContent;
    GameObject m_obj;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void OnRectTransformDimensionsChange()
    {
        // Keeps the native web view frame in step with layout changes; skipped while no page is
        // open.
        if (m_webView != null)
        {
            m_webView.UpdateFrame();
        }
    }

    void Start()
    {
        // Spacing is the parent width minus 340 and both paddings, divided by 3; a width of 1100
        // with 20+20 padding gives (1100-340-40)/3 = 240.
        FooterContent.GetComponent<HorizontalLayoutGroup>().spacing = (FooterContent.transform.parent.GetComponent<RectTransform>().rect.width - 340 - FooterContent.GetComponent<HorizontalLayoutGroup>().padding.left - FooterContent.GetComponent<HorizontalLayoutGroup>().padding.right) / 3;
    }

    // Update is called once per frame
    void Update()
    {
        if (UIPopup.AnyPopupVisible == false) if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.InternetView.IsVisible)
            {
                zurueckClick();
            }
    }


    public void setLinkData(string p_title, string p_link, string p_from)
    {
        m_from = p_from;
        m_link = p_link;
        Title.text = p_title;




        Utils.showWait();

        m_obj = Instantiate(ContentPrefab, Content);
        m_obj.SetActive(true);
        m_webView = m_obj.GetComponent<UniWebView>();
        m_webView.OnPageFinished += WebView_OnPageFinished;
        // On a safe area of 1080x1920 starting at y 0, the frame sits at x 57, y 260 and is 980
        // wide and 1520 high.
        m_webView.Frame = new Rect(57, Screen.safeArea.y + 260, Screen.safeArea.width - 100, Screen.safeArea.height - 400);
        m_webView.EmbeddedToolbar.Hide();
        m_webView.Load(p_link, false, null);

    }

    public void TransfertClick()
    {

    }


    void WebView_OnPageFinished(UniWebView webView, int statusCode, string url)
    {

        UIPopupManager.ClearQueue();

    }

    public void InternetNextClick()
    {
        if (m_webView != null) m_webView.GoForward();
    }
    public void InternetPreviousClick()
    {
        if (m_webView != null) m_webView.GoBack();
    }
    public void InternetReloadClick()
    {
        if (m_webView != null) m_webView.Reload();
    }


    public IEnumerator WaitAnclose()
    {
        yield return new WaitForSeconds(0.2f);
        // The caller tag picks where to return; "BEWEGUNG" only hides this view, and any other tag
        // leaves it shown.
        if (m_from == "EINSTELLUNG")
        {
            ViewManager.Instance.InternetView.Hide(false);
            ViewManager.Instance.EinstellungView.Show(false);
        }
        else if (m_from == "MAIN")
        {
            ViewManager.Instance.InternetView.Hide(false);
            ViewManager.Instance.HauptMenuView.Show(false);
        }
        else if (m_from == "BEWEGUNG")
        {
            ViewManager.Instance.InternetView.Hide(false);
        }
    }


    public void zurueckClick()
    {
        // Errors while tearing down the web view are swallowed, so the return navigation still
        // runs.
        try
        {
            if (m_obj != null)
            {
                m_obj.SetActive(false);
                Destroy(m_obj);
            }
            if (m_webView != null)
            {
                m_webView.Hide(false);
                m_webView = null;
            };
        }
        catch (Exception)
        {

        }
        StartCoroutine(WaitAnclose());
    }
}
