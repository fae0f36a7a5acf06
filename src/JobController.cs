/*
 * Builds a column of job entries from the JobBox prefab under objJobList, slides them in with
 * their TweenPosition components, and on a start button click opens a confirmation dialog. A
 * confirmed dialog calls back JobStart, which uses the index stored by InitJobList to close the
 * list and start that job's countdown on the MapController. Entry names carry their position and
 * job ID so the ID can be read back from the clicked button's parent.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;
using System;

public class JobController : MonoBehaviour
{
	public GameObject	objmapController;
	public	GameObject	objPlaceName;
	public	GameObject	objJobList;
	private	int			_JobIndex;

	private	string m_SelectedJobID	= string.Empty;			//工作ID

	private	float	fPopinDelay	=	0.1f;

	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void ShowJobList(int JobIndex)
	{
		TweenPosition tweenImg	=	objPlaceName.GetComponent<TweenPosition>();
		tweenImg.Reset();
		tweenImg.Play(true);

		TweenPosition tweenBox;
		for(int i = 0 ; i < objJobList.transform.childCount ; i ++)
		{
			tweenBox	=	objJobList.transform.GetChild(i).GetComponent<TweenPosition>();
			tweenBox.Reset();
			tweenBox.Play(true);
		}
	}

	public void InitJobList(int index, List<string> JobList)
	{
		int i = 0;

		_JobIndex	=	index;
		foreach(string	s	in	JobList)
		{
			GameObject objJobBox	=	CDaemon<CUITool>.Instance.GetUIAsset("UI/Prefabs/JobBox");
			if(objJobBox	==	null)	continue;

			GameObject	clone		=	GameObject.Instantiate(objJobBox) as GameObject;
			Transform	Trans		=	clone.transform;

			Trans.parent			=	objJobList.transform.transform;
			Trans.localScale		=	new Vector3(1, 1, 1);
			// Entry i starts 800 to the right of its row at y = -210 * i and tweens to x = 0; for
			// i = 2 it moves from (800, -420) to (0, -420) after a 0.4 s delay.
			Trans.localPosition		=	new Vector3(800, -210 * i, 0);
			clone.name				=	i.ToString() + "_" + s;
			
			TweenPosition tween		=	clone.GetComponent<TweenPosition>();
			tween.from				=	new Vector3(800, -210 * i, 0);
			tween.to				=	new Vector3(0, -210 * i, 0);
			tween.delay				=	(float)(fPopinDelay + 0.1 * (i + 1));
			UIButtonMessage btnMsg	=	Trans.FindChild("1StartButton").gameObject.GetComponent<UIButtonMessage>();
			btnMsg.target			=	gameObject;

			i ++;
		}


	}

	public void ClearJobList()
	{
		for(int i = 0 ; i < objJobList.transform.childCount ; i ++)
		{
			Destroy(objJobList.transform.GetChild(i).gameObject);
		}
	}

	public void OnJobStartClick(GameObject btn)
	{
		string str = btn.transform.parent.name;
		//UI	會根據名字排列，因此有加上數字做排列，這邊要先扣掉
		m_SelectedJobID	=	str.Substring (btn.transform.parent.name.IndexOf ("_") + 1);

		CDaemon<CUIManager>.Instance.UIDialog (null, m_SelectedJobID + "?", gameObject, "JobStart");
	}

	void JobStart(ResultPacket packet)
	{
		if (packet.m_id == 1) {
			Debug.Log ("Job Start" + _JobIndex.ToString ());

			objmapController.GetComponent<MapController> ().CloseJobList ();
			objmapController.GetComponent<MapController> ().JobStart (_JobIndex);
		} else {
			Debug.Log ("Job Cancel");
		}
	}
}
