/*
 * Keeps scene references to the app's UI views and exposes the most recently awakened component
 * through the static Instance, which is cleared on destroy. A static helper moves a scroll rect by
 * a fixed step whenever the mouse wheel turns, but only while a given view is visible.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Doozy.Engine.Soundy;
using Doozy.Engine.UI;
using DDebug;
using UnityEngine.Events;

public class ViewManager : MonoBehaviour
{
    public UIView ArtikelSuchenView;
    public UIView BewegungView;
    public UIView HauptMenuView;
    public UIView ArtikelView;
    public UIView LoginView;
    public UIView DataLoadView;
    public UIView WarenkorbView;
    public UIView EinstellungView;
    public UIView FavoriteKopfView;
    public UIView FavoritePosView;
    public UIView LieferuebersichtView;
    public UIView NotificationKopfView;
    public UIView NotificationPosView;
    public UIView FavoriteSummeView;
    public UIView EinstellungPosView;
    public UIView BestelluhrzeitView;
    public UIView DatenschutzView;
    public UIView InternetView;

    /// <summary>
    /// Null before Awake and after OnDestroy, so callers must check it.
    /// </summary>
    public static ViewManager Instance;

    private void Awake()
    {
        Instance = this;

    }

    private void OnDestroy()
    {
        Instance = null;
    }

    //p_view muss sichtbar sein
    public static void doMouseWheel(UIView p_view, ScrollRect p_scrollrect,float p_wert=0.01f)
    {
        if (p_view.IsVisible)
        {
            // Only the sign counts. Each frame with wheel input moves exactly p_wert, so the
            // default 0.01 shifts one percent of the scroll range.
            float l_wheel = Input.GetAxis("Mouse ScrollWheel");
            if (l_wheel > 0)
            {
                // A higher normalized value is nearer the top, so scrolling up moves content
                // toward its start.
                p_scrollrect.verticalNormalizedPosition = p_scrollrect.verticalNormalizedPosition+p_wert;
            }
            else if (l_wheel < 0)
            {
                p_scrollrect.verticalNormalizedPosition = p_scrollrect.verticalNormalizedPosition - p_wert;
            }
        }
    }
}
