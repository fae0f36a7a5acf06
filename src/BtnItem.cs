/*
 * Holds a background GameObject and a text GameObject as public fields of a button item.
 */
using UnityEngine;

public class BtnItem : MonoBehaviour {
    public GameObject BackGround;
    public GameObject Text;
}
