/*
 * Sets the DALSALINConstant.DoBestPosDelUndo flag when the popup is cancelled.
 */
using UnityEngine;

public class UndoDeletePopup : MonoBehaviour
{
    public void AbbrechenClick()
    {
        DALSALINConstant.DoBestPosDelUndo = true;
    }
}
