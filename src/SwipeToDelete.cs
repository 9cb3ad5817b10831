/*
 * Swipe-left behaviour for a list row. While the row is dragged left, it shifts and a delete
 * button and an optional second button grow behind it. On release, a short swipe closes the row, a
 * medium swipe tweens it open to show the buttons, and a long swipe fires OnSwipeEnd and resets
 * the row. OnBeginDrag records where the drag started, OnDrag updates the layout and swipe
 * percentage, and OnEndDrag decides the outcome from that percentage. The extension methods
 * subscribe handlers with fixed arguments to the begin and end events.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SwipeToDeleteExtension
{
    /// <summary>
    /// Binds both values at subscription time, so every swipe start passes the same pair.
    /// </summary>
    public static void AddEventSwipeBeginListener<T, T1> (this SwipeToDelete sw, T param1, T1 param2, Action<T, T1> OnSBegin)
    {
        sw.OnSwipeBegin.AddListener(() =>
        {
            OnSBegin(param1, param2);
        });
    }

    /// <summary>
    /// Binds a fixed value, such as the item to delete, that is passed when a full swipe ends.
    /// </summary>
    public static void AddEventSwipeEndListener<T>(this SwipeToDelete sw, T param1, Action<T> OnSEnd)
    {
        sw.OnSwipeEnd.AddListener(() =>
        {
            OnSEnd.Invoke(param1);
        });
    }
}

public class SwipeToDelete : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform RT;

    public Button DeleteButton;
    public Button Button2;
    public bool DisplayButton2 = true;
    public bool SwipeAllowed;
    public TMPro.TMP_Text Button2_Label;

    public GameObject Panel;
    public GameObject Panel2;
    public UnityEvent OnSwipeBegin = new UnityEvent();
    public UnityEvent OnSwipeEnd;
    
    float m_currentSwipeProcess;
    float m_startPos;
    float m_posDelta;
    float m_targetStartPos;
    float m_maxSwipe;
    Vector2 m_initSize;
    Vector2 m_initAnchoredPos;
    /// <summary>
    /// Fractions of the screen width: 0.6 sets the width that counts as 100 percent of a swipe, and
    /// 0.09 is the dead zone.
    /// </summary>
    float m_maxSwipeSize = 0.6f;
    float m_minSwipeSize = 0.09f;
    /// <summary>
    /// Swipe percentages: up to 40 the row closes on release, and from 90 the full-swipe action
    /// runs.
    /// </summary>
    float m_swipeRangeWithoutEffect = 40f;
    float m_swipeRangeWithEndEffect = 90f;

    void Start()
    {
        RT = GetComponent<RectTransform>();
        m_targetStartPos = RT.anchoredPosition.x;
        m_initSize = RT.sizeDelta;
        m_initAnchoredPos = RT.anchoredPosition;
        // On a 1000-pixel screen, 600 pixels of travel counts as a full swipe.
        m_maxSwipe = Screen.width * m_maxSwipeSize;
        if(!DisplayButton2)
            Button2.gameObject.SetActive(false);
    }

    public bool HasSwipped()
    {
        // Any nonzero delete-button width means the row is open or being dragged.
        return DeleteButton.GetComponent<RectTransform>().sizeDelta.x != 0;
    }

    /// <summary>
    /// Restores the layout captured in Start, hides the delete button and collapses both button
    /// widths.
    /// </summary>
    public void ReinitAll()
    {
        RT.anchoredPosition = m_initAnchoredPos;
        RT.sizeDelta = m_initSize;
        DeleteButton.gameObject.SetActive(false);
        DeleteButton.GetComponent<RectTransform>().sizeDelta = new Vector2(0, DeleteButton.GetComponent<RectTransform>().sizeDelta.y);
        if(DisplayButton2) Button2.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Button2.GetComponent<RectTransform>().sizeDelta.y);
    }

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        if (SwipeAllowed)
        {
            // The distance the pointer has moved left since the drag began. For example, a start
            // at 900 and a pointer at 600 give 300.
            m_posDelta = m_startPos - eventData.position.x;
            // Below 9 percent of the screen width, the row is left in place and the percentage is
            // cleared, so release closes it.
            if (m_posDelta < Screen.width * m_minSwipeSize)
            {
                // Dragged back into the dead zone: release closes the row.
                m_currentSwipeProcess = 0;
                return;
            }
            // Stops the row from moving right of its resting position.
            if (RT.anchoredPosition.x > m_targetStartPos)
            {
                RT.anchoredPosition = new Vector2(m_targetStartPos, RT.anchoredPosition.y);
                return;
            }

            // Uses the position from the previous drag event. For example, a row at -300 on a
            // 600-pixel full swipe gives 50 percent.
            m_currentSwipeProcess = (-RT.anchoredPosition.x / m_maxSwipe) * 100;
            float adjustStartPos = m_targetStartPos - m_posDelta;
            // The delete button takes the full drag distance as its width. The second button takes
            // half.
            DeleteButton.GetComponent<RectTransform>().sizeDelta = new Vector2(m_posDelta, DeleteButton.GetComponent<RectTransform>().sizeDelta.y);
            Button2.GetComponent<RectTransform>().sizeDelta = new Vector2(m_posDelta / 2, Button2.GetComponent<RectTransform>().sizeDelta.y);
            if(DisplayButton2)
            {
                // Keeps the second button centred in the space the row has uncovered.
                Button2.GetComponent<RectTransform>().anchoredPosition = new Vector2(adjustStartPos / -2, Button2.GetComponent<RectTransform>().anchoredPosition.y);
            }
            RT.anchoredPosition = new Vector2(adjustStartPos, RT.anchoredPosition.y);
            if (DisplayButton2)
            {
                // Hiding the second button past the end threshold shows that release will trigger
                // the full-swipe action.
                if (m_currentSwipeProcess >= m_swipeRangeWithEndEffect)
                {
                    Button2.gameObject.SetActive(false);
                }
                else
                {
                    Button2.gameObject.SetActive(true);
                }
            }
        }
    }
    #endregion

    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Fires before the SwipeAllowed check, so listeners hear about every drag, even ones that
        // do not move the row.
        OnSwipeBegin.Invoke();
        if (SwipeAllowed)
        {
            DeleteButton.gameObject.SetActive(true);
            // Stores the pointer position relative to the row's offset, so a drag that starts on
            // an already open row continues from where it is.
            m_startPos = eventData.position.x - RT.anchoredPosition.x;
        }
    }
    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
        if (SwipeAllowed)
        {
            // A short swipe snaps the row back and hides the delete button.
            if (m_currentSwipeProcess <= m_swipeRangeWithoutEffect)
            {
                RT.anchoredPosition = new Vector2(m_targetStartPos, RT.anchoredPosition.y);
                DeleteButton.GetComponent<RectTransform>().sizeDelta = new Vector2(0, DeleteButton.GetComponent<RectTransform>().sizeDelta.y);
                DeleteButton.gameObject.SetActive(false);
                if(DisplayButton2)
                    Button2.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Button2.GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                if (m_currentSwipeProcess >= m_swipeRangeWithEndEffect)
                {
                    // Listeners run before the layout is reset, then the row returns to its
                    // initial position and size.
                    OnSwipeEnd.Invoke();
                    
                    RT.anchoredPosition = m_initAnchoredPos;
                    RT.sizeDelta = m_initSize;
                    DeleteButton.GetComponent<RectTransform>().sizeDelta = new Vector2(0, DeleteButton.GetComponent<RectTransform>().sizeDelta.y);
                    if(DisplayButton2)
                        Button2.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Button2.GetComponent<RectTransform>().sizeDelta.y);
                }
                else
                {
                    //Mit tween, wenn direkt einfach offen gelassen werden soll

                    float swipeSizeAdjust = m_maxSwipe * 0.7f;
                    // The open width is 70 percent of the full swipe, but at least 450. On a
                    // 1000-pixel screen, 420 is raised to 450.
                    if(swipeSizeAdjust < 450)
                    {
                        swipeSizeAdjust = 450;
                    }

                    DOTweenModuleUI.DOSizeDelta(DeleteButton.GetComponent<RectTransform>(), new Vector2(swipeSizeAdjust, DeleteButton.GetComponent<RectTransform>().sizeDelta.y), 0.2f, false);
                    if(DisplayButton2)
                    {
                        DOTweenModuleUI.DOSizeDelta(Button2.GetComponent<RectTransform>(), new Vector2((swipeSizeAdjust / 2) + 10, Button2.GetComponent<RectTransform>().sizeDelta.y), 0.2f, false);
                        Button2.GetComponent<RectTransform>().anchoredPosition = new Vector2(swipeSizeAdjust / 2, Button2.GetComponent<RectTransform>().anchoredPosition.y);
                    }
                    // Moves the row left by the button width at once, while the buttons grow to
                    // size over 0.2 seconds.
                    RT.anchoredPosition = new Vector2(-(swipeSizeAdjust), RT.anchoredPosition.y);
                }
            }
            // Cleared so the next drag starts from zero percent.
            m_currentSwipeProcess = 0;
        }
    }
    #endregion
}
