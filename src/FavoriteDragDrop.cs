/*
 * Lets the user reorder a vertical list of favorite entries by dragging with the pointer.
 * OnBeginDrag finds the entry under the pointer in the shared list
 * DALSALINConstant.DragContenList, tints it and records where it sits. OnDrag scrolls the shared
 * scroll rect when the pointer nears an edge, swaps positions with the entry under the pointer,
 * and moves this object to follow the pointer. OnEndDrag snaps this object back into the last
 * slot, restores the color and calls FavoriteKopfView. The fields hold the drag state, which is
 * only meaningful between a begin call and its end call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FavoriteDragDrop : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Y of the slot the dragged entry currently occupies; updated after each swap.
    /// </summary>
    private float m_startpos;
    private float m_endpos;

    

    /// <summary>
    /// Logs each listed entry's label text and its current y position, preceded by a header line
    /// containing p_typ.
    /// </summary>
    private void DisplayDebug(string p_typ) 
    {
        Debug.Log("*********** " + p_typ + "**************");
        foreach (GameObject DragElement in DALSALINConstant.DragContenList)
        {
            string text = DragElement.GetComponent<ContentFavoriteKopfHolder>().Bezeichnung.text;
            string ps = ":";
            Vector3 pos = DragElement.transform.position;
            Debug.Log(text + ps + pos.y.ToString());
                
        }
    }
    /// <summary>
    /// Index in the shared list of the entry picked at drag start; it counts up through the loop
    /// and stays at the hit position.
    /// </summary>
    private int m_index = -1;
    private GameObject draggedObject;
    /// <summary>
    /// Offset from this object's y to the top edge of the picked entry, reused on release to keep
    /// the same spacing.
    /// </summary>
    private float m_delta;
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (DALSALINConstant.DragContenList != null)
        {
            m_index = 0;
            foreach (GameObject DragElement in DALSALINConstant.DragContenList)
            {
                // An entry is hit when the pointer y lies between its y and y plus its rect
                // height.
                if (Input.mousePosition.y >= DragElement.transform.position.y)
                {

                    if (Input.mousePosition.y <= DragElement.transform.position.y + DragElement.GetComponent<RectTransform>().rect.height)
                    {
                        draggedObject = DragElement;
                        draggedObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().Panel.GetComponent<UnityEngine.UI.Image>().color = DALSALINConstant.HoverPrimaryColor;
                        m_startpos = DragElement.transform.position.y;
                        // Example: entry at y 400 with height 100 and this object at 520 gives
                        // m_delta 20.
                        m_delta = transform.position.y - (DragElement.transform.position.y + DragElement.GetComponent<RectTransform>().rect.height);
                        m_endpos = DragElement.transform.position.y;
                        return;
                    }
                }
                m_index++;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (DALSALINConstant.DragContenList != null)
        {
            if (draggedObject != null)
            {

                //scroll up //down
                float maxScroll = DALSALINConstant.DragScrollRect.
                                    GetComponent<RectTransform>().rect.yMax;
                // Near the bottom edge (pointer y 300 or less) the view scrolls down by 0.01 of
                // its normalized range on each drag event; 0 is the bottom.
                if (Input.mousePosition.y <= 300)
                {
                    if (DALSALINConstant.DragScrollRect.verticalNormalizedPosition >= 0.0f)
                    {
                        DALSALINConstant.DragScrollRect.verticalNormalizedPosition =
                            DALSALINConstant.DragScrollRect.verticalNormalizedPosition - 0.01f;
                    }
                     
                }
                else
                {
                    // Near the top, above the scroll rect's yMax plus 200, it scrolls up by the
                    // same step.
                    if (Input.mousePosition.y >= (maxScroll+200) 
                        && DALSALINConstant.DragScrollRect.verticalNormalizedPosition <= 1.0f)
                    {
                        DALSALINConstant.DragScrollRect.verticalNormalizedPosition =
                            DALSALINConstant.DragScrollRect.verticalNormalizedPosition + 0.01f;
                    }
                }


                //replacement
                foreach (GameObject DragElement in DALSALINConstant.DragContenList)
                {
                    if (Input.mousePosition.y >= DragElement.transform.position.y)
                    {
                        if (Input.mousePosition.y <= DragElement.transform.position.y + DragElement.GetComponent<RectTransform>().rect.height)
                        {
                            // The entry at m_startpos is the dragged one itself, so there is
                            // nothing to swap.
                            if (DragElement.transform.position.y != m_startpos)
                            {
                                m_endpos = DragElement.transform.position.y;
                                // The hovered entry moves into the dragged entry's old slot, and
                                // the dragged entry takes the hovered slot; the new Vector3 has z
                                // 0.
                                DragElement.transform.position = new Vector3(
                                                                      DragElement.transform.position.x,
                                                                      m_startpos);
                                m_startpos = m_endpos;
                                draggedObject.transform.position = new Vector3(
                                                                      draggedObject.transform.position.x,
                                                                      m_endpos);
                                DALSALINConstant.DragContenList[m_index] = draggedObject;
                            }
                            // Only the first entry under the pointer is handled per event.
                            break;
                        }

                    }

                }
                //the drag part
                transform.position = new Vector3(transform.position.x, Input.mousePosition.y);

            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (DALSALINConstant.DragContenList != null)
        {
            if (draggedObject != null)
            {
                DALSALINConstant.DragContenList[m_index] = draggedObject;
                // Example: m_endpos 300, this object's height 100 and m_delta 20 place it at y
                // 420.
                transform.position = new Vector3(
                                transform.position.x,
                                m_endpos + transform.GetComponent<RectTransform>().rect.height
                                + m_delta);
                draggedObject.GetComponent<ContentFavoriteKopfHolder>().Button.GetComponent<SwipeToDelete>().Panel
                            .GetComponent<UnityEngine.UI.Image>().color = DALSALINConstant.PrimaryColor;
                // Clearing the reference makes later OnDrag and OnEndDrag calls do nothing until a
                // new drag picks an entry.
                draggedObject = null;
                FavoriteKopfView.Instance.UpdateSequenzNachOrder();
            }
            
        }
    }
}
