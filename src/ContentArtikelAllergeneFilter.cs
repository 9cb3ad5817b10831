using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter block of the allergen buttons. Each button is named "Button_" + its AlgKzId and carries
/// an Image; a chosen allergen shows HoverPrimaryColor, the others PopupColor.
/// </summary>
public class ContentArtikelAllergeneFilter : MonoBehaviour
{
    public List<Button> Buttons;
    private List<Button> m_selected = new List<Button>();

    /// <summary>
    /// Toggles the button's allergen and returns whether it is chosen now.
    /// </summary>
    public bool setAllergene(Button p_button)
    {
        if (m_selected.Contains(p_button))
        {
            m_selected.Remove(p_button);
            p_button.GetComponent<Image>().color = DALSALINConstant.PopupColor;
            return false;
        }
        m_selected.Add(p_button);
        p_button.GetComponent<Image>().color = DALSALINConstant.HoverPrimaryColor;
        return true;
    }

    public void resetAllAllergene()
    {
        foreach (Button l_button in m_selected)
        {
            l_button.GetComponent<Image>().color = DALSALINConstant.PopupColor;
        }
        m_selected.Clear();
    }
}
