/*
 * A selectable list entry: sendselectid reports its id to GetSelectItemId with a click sound when
 * a callback is set, and setactive flips Selectitem's visibility.
 */
using UnityEngine;

public class SelectItem : MonoBehaviour {

    public GameObject Icon;
    public GameObject Name;
    public GameObject Selectitem;
    public GameObject Select;
    public GameObject SelectTxt;

    public delegate void getSelectItemId(int data);
    public getSelectItemId GetSelectItemId = null;

    /// <summary>
    /// Stays -1 until assigned, and is passed to the callback as is.
    /// </summary>
    public int id=-1;

    public void sendselectid() {
        if (GetSelectItemId != null) {
            GameAudioManager.PlaySound("Sound/SE/Click");
            GetSelectItemId(this.id);
        }
    }

    public void setactive() {
        Selectitem.SetActive(!Selectitem.activeSelf);
    }
}
