/*
 * On click, passes the linked TalkLineObject's ChatId to PassId if it is set.
 */
using UnityEngine;

public class TalkLine_Event : MonoBehaviour {

	public TalkLineObject TLO;
	public delegate void Pass(int id);
	public Pass PassId;

	void OnClick () {

		if(PassId!=null)
		{
			PassId(TLO.ChatId);
		}
	}
}
