/*
 * Shows a tip that destroys itself half a second after it starts.
 */
using UnityEngine;

public class ButtonSupportTip : MonoBehaviour
{
	public UILabel TipInfo;

	void Start ()
	{
		Invoke("SelfClose",0.5f);
	}
	
	void Update()
	{
	
	}

	private void SelfClose()
	{
		DestroyImmediate(gameObject);
	}


}
