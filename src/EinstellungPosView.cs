using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// * DE
/// Einstellung Positions anzeige
/// * EN
/// Setting display positions
/// </summary>
public class EinstellungPosView : MonoBehaviour
{
    /// <summary>
    /// startobjekt flag
    /// </summary>
    public static EinstellungPosView Instance;

    /// <summary>
    /// title field 
    /// </summary>
    public TMP_Text Title;

    /// <summary>
    /// content field
    /// </summary>
    public TMP_Text ContentText;
    
    /// <summary>
    /// scroll bar
    /// </summary>
    public ScrollRect ScrollView;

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
            if (Input.GetKeyDown(KeyCode.Escape) && ViewManager.Instance.EinstellungPosView.IsVisible)
            {
                zurueckClick();
            }
            ViewManager.doMouseWheel(ViewManager.Instance.EinstellungPosView, ScrollView, 0.01f);
        }
    }


    /// <summary>
    /// * DE
    /// seten der daten
    /// * EN
    /// set the datas
    /// </summary>
    /// <param name="p_title"></param>
    /// <param name="p_content"></param>
    public void setData(string p_title, string p_content)
    {
        Title.text = p_title;
        ContentText.text = p_content;

        ScrollView.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// * DE 
    /// zurückbutton
    /// * EN
    /// backbutton
    /// </summary>
    public void zurueckClick()
    {
        ViewManager.Instance.EinstellungPosView.Hide(false);
        ViewManager.Instance.EinstellungView.Show(false);
    }

    /// <summary>
    /// * DE 
    /// klick event
    /// links in berechtigungstexten
    /// * EN
    /// click event
    /// links in permission texts
    /// </summary>
    public void Click()
    {
        int index = TMP_TextUtilities.FindIntersectingLink(ContentText, Input.mousePosition, null);
        if (index != -1)
        {
            TMP_LinkInfo linkInfo = ContentText.textInfo.linkInfo[index];

            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
