/*
 * Loading-screen view with a static instance, a debug text that is written only in debug mode, and
 * a call that plays the "bb" state on the BB_Image animator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadDataView : MonoBehaviour
{
    public GameObject BB_Image;
    public GameObject LoadBild;

    public TMP_Text DebugText;




    public static LoadDataView Instance;

    public void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Debug(string p_text)
    {
        if (DALSALINConstant.DebugModus)
        {
            DebugText.text = p_text;
        }
    }

    public void showAnimation()
    {
        this.BB_Image.GetComponent<Animator>().Play("bb");
    }


    private void theAnimation()
    {
        // Turns LoadBild around z at 1000 degrees per second, independent of frame rate through
        // deltaTime.
        this.LoadBild.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * 1000.0f);
    }
}
