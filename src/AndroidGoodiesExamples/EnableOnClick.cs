/*
 * Sets target's active state to the enable field whenever OnClick is called.
 */
using UnityEngine;

namespace AndroidGoodiesExamples
{
    public class EnableOnClick : MonoBehaviour
    {
        public bool enable = false;
        public GameObject target;
        public void OnClick()
        {
            target.SetActive(enable);
        }
    }
}
