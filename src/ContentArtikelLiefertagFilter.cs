using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Filter block of the seven delivery-day switches, Monday to Sunday.
/// </summary>
public class ContentArtikelLiefertagFilter : MonoBehaviour
{
    public List<SwitchToggle> ListToggle;

    public void resetAllLiefertag()
    {
        foreach (SwitchToggle l_toggle in ListToggle)
        {
            l_toggle.UnityToggle.isOn = false;
        }
    }
}
