/*
 * Holds an inspector reference to an info box; Start and Update are empty.
 */
using UnityEngine;

public class GiveGiftTeaching : MonoBehaviour 
{
    public GameObject TeachingInfoBox;

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
