using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the delivery days, Monday to Sunday: green OK sprite on a delivery day, red NOK sprite
/// otherwise.
/// </summary>
public class ContentArtikelLiefertagHolder : MonoBehaviour
{
    public Image Mo_ok;
    public Image Di_ok;
    public Image Mi_ok;
    public Image Do_ok;
    public Image Fr_ok;
    public Image Sa_ok;
    public Image So_ok;
    public Sprite Sprite_OK;
    public Sprite Sprite_NOK;
    private Color m_OK = Color.green;
    private Color m_NOK = Color.red;

    public void SetData(bool p_tag1, bool p_tag2, bool p_tag3, bool p_tag4, bool p_tag5, bool p_tag6, bool p_tag7)
    {
        setTag(Mo_ok, p_tag1);
        setTag(Di_ok, p_tag2);
        setTag(Mi_ok, p_tag3);
        setTag(Do_ok, p_tag4);
        setTag(Fr_ok, p_tag5);
        setTag(Sa_ok, p_tag6);
        setTag(So_ok, p_tag7);
    }

    private void setTag(Image p_image, bool p_liefertag)
    {
        if (p_liefertag)
        {
            p_image.sprite = Sprite_OK;
            p_image.color = m_OK;
        }
        else
        {
            p_image.sprite = Sprite_NOK;
            p_image.color = m_NOK;
        }
    }
}
