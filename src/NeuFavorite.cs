/*
 * Collects the name for a new favourite list and publishes it to DALSALINConstant.NewFavoriteName
 * when the create button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Doozy.Engine.UI;
using AdvancedInputFieldPlugin;

public class NeuFavorite : MonoBehaviour{

    public static NeuFavorite Instance;
    public AdvancedInputField Name;

    public void Awake(){
        Instance = this;
    }

    private string m_newName = "";

    /// <summary>
    /// Keeps the latest field text; it reaches the shared name only when FavoriteErstellenClick
    /// runs.
    /// </summary>
    public void valueChange(string p_value)
    {
        this.m_newName = p_value;
    }

    public void FavoriteErstellenClick() {
        DALSALINConstant.NewFavoriteName = this.m_newName;
    }

    public void showAnimation()
    {
        this.Name.GetComponent<Animator>().Play("favorite_name_placeholder");
    }
    /// <summary>
    /// Moves the placeholder back only if the field is empty.
    /// </summary>
    public void showAnimationDeselect()
    {
        if (Utils.IsnullOrEmpty(this.Name.Text))
        {
            this.Name.GetComponent<Animator>().Play("favorite_name_placeholder_return");
        }
    }
}
