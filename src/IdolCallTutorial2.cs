/*
 * Fills the label with table string 6658, replacing <$TimeStart> with the current hour and
 * <$TimeEnd> with the next hour, so hour 23 is followed by 0.
 */
using System;
using UnityEngine;

public class IdolCallTutorial2 : MonoBehaviour
{


	public UILabel label;
	
    void Start()
    {
		string temp;
		
		temp = CommonData.Instance.uiContentTable.FindString(6658);
		
		temp = temp.Replace("<$TimeStart>",System.DateTime.Now.Hour.ToString());
		
		int t = System.DateTime.Now.Hour + 1;
		if (t == 24) 
		{
			t = 0;
		}
		
		temp = temp.Replace("<$TimeEnd>",t.ToString());
		
		label.text = temp;
		
    }

   
}
