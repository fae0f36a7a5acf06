using UnityEngine;

/// <summary>
/// Holds the three answer layouts described below; it has no logic of its own.
/// </summary>
public class AnsObj : MonoBehaviour {
    //AnsObj1一鍵
    //AnsOBj2獨斷
    //AnsOBj3 對話範圍
    public GameObject AnsObj1;
    public GameObject AnsObj2;
    public GameObject AnsObj3;
}
