/*
 * Holds no behaviour; its Start and Update methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using TMPro;
using DG.Tweening;

public class Hilfe : MonoBehaviour{

    void Start(){

    }

    void Update(){

    }
}
