/*
 * Clears the Doozy UI popup queue when CancelClick is triggered.
 */
using Doozy.Engine.UI;
using UnityEngine;

public class AndroidFinger : MonoBehaviour
{

    private void Start()
    {
       
    }

    public void CancelClick()
    {
        UIPopupManager.ClearQueue(true);
        
    }

}
