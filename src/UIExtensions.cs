using System;
using UnityEngine;
using UnityEngine.UI;

public static class UIExtensions
{
    /// <summary>
    /// True when the target's lower edge is at or below the lower edge of the viewport.
    /// </summary>
    public static bool isScrollLast(this ScrollRect p_scrollRect, RectTransform p_target)
    {
        float l_targetUnten = p_target.position.y + p_target.rect.y;
        float l_viewportUnten = p_scrollRect.viewport.position.y + p_scrollRect.viewport.rect.y;
        return l_targetUnten <= l_viewportUnten;
    }

    /// <summary>
    /// Scrolls so that the target sits at the vertical centre of the viewport, as far as the
    /// content allows.
    /// </summary>
    public static void ScrollToCenter(this ScrollRect p_scrollRect, RectTransform p_target)
    {
        float l_scrollHoehe = p_scrollRect.content.rect.height - p_scrollRect.viewport.rect.height;
        if (l_scrollHoehe <= 0)
        {
            return;
        }
        float l_targetMitte = p_target.position.y + p_target.rect.y + p_target.rect.height / 2;
        float l_viewportMitte = p_scrollRect.viewport.position.y + p_scrollRect.viewport.rect.y + p_scrollRect.viewport.rect.height / 2;
        // A target below the centre needs the content moved up, which lowers the position.
        float l_position = p_scrollRect.verticalNormalizedPosition - (l_viewportMitte - l_targetMitte) / l_scrollHoehe;
        p_scrollRect.verticalNormalizedPosition = Math.Clamp(l_position, 0f, 1f);
    }

    public static void AddEventListener<T>(this Button button, T param1, Action<T> OnClick)
    {
        button.onClick.AddListener(() =>
        {
            OnClick(param1);
        });
    }

    public static void AddEventListener2<T, T1>(this Button button, T param1, T1 param2, Action<T, T1> OnClick)
    {
        button.onClick.AddListener(() =>
        {
            OnClick(param1, param2);
        });
    }

    public static void AddEventListener3<T, T1, T2>(this Button button, T param1, T1 param2, T2 param3, Action<T, T1, T2> OnClick)
    {
        button.onClick.AddListener(() =>
        {
            OnClick(param1, param2, param3);
        });
    }
}
