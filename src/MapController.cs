/*
 * Runs a two-page horizontal map that snaps to page 0 at x = 0 or page 1 at x = -800 after a drag,
 * and shows five job countdowns on the map. Opening a job list hides the map and fills the
 * JobController with generated IDs; JobController later calls CloseJobList and JobStart. Update
 * ticks the running countdowns about once a second and moves a background model in proportion to
 * the map's x position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapController : MonoBehaviour 
{
	public GameObject		MapObject;
	public	GameObject		objMapName;
	public JobController	jobController;
	public	GameObject[]	objJobNotice;
	public GameObject		objBackgrounModel;

	private UIPanel	MapPanel;
	private UIDraggablePanel	DraggablePanel;
	
	private	int		MapIndex;

	private	float		m_time;

	/// <summary>
	/// All per-job arrays are indexed 0 to 4, so a job index must stay in that range.
	/// </summary>
	private	bool[]		IsJobStart	=	new bool[5];	//工作開始暫時先5個
	private	DateTime[]	JobEndTime	=	new DateTime[5];
	private	GameObject[]objJobCountDown	=	new GameObject[5];
	private	UILabel[]	lblCountDownTime	=	new UILabel[5];		//顯示倒數計時時間

	//----------------------------------
	
	void Start () 
	{
		DraggablePanel	=	MapObject.GetComponent<UIDraggablePanel>();
		MapPanel		=	MapObject.GetComponent<UIPanel>();

		DraggablePanel.onDragFinished	=	OnDragEnd;

		for(int i = 0 ; i < 5 ; i ++)
		{
			objJobCountDown[i]	=	objJobNotice[i].transform.FindChild("1CountDown").gameObject;
			lblCountDownTime[i]	=	objJobCountDown[i].transform.FindChild("Time").GetComponent<UILabel>();
		}
	}
	
	void Update () 
	{
		m_time	+=	Time.deltaTime;
		//秒數倒數
		if(m_time	>=	1.0f)
		{
			for(int i = 0 ; i < 5 ; i ++)
			{
				if(IsJobStart[i])
				{
					JobCountdown(i);
				}
			}
			// Resetting to zero rather than subtracting one drops the leftover fraction, so ticks
			// land slightly later than one per second.
			m_time	=	0;
		}

		objBackgrounModel.transform.localPosition	=	new Vector3(MapObject.transform.localPosition.x / 800 * 3, 0, 0);
	}
	
	void MoveToMap1()
	{
		TweenPosition.Begin(MapObject, 0.2f, new Vector3(0, 0, 0));
		// The clip range is widened during the tween so both pages stay visible, then OnTweenEnd
		// narrows it to the target page.
		MapPanel.clipRange	=	new Vector4(800, 0, 3500, 1290);
		MapIndex	=	0;
		
		MapObject.GetComponent<TweenPosition>().onFinished	=	delegate(UITweener	a)	{	OnTweenEnd();	};
	}
	
	void MoveToMap2()
	{
		TweenPosition.Begin(MapObject, 0.2f, new Vector3(-800, 0, 0));
		MapPanel.clipRange	=	new Vector4(800, 0, 3500, 1290);
		MapIndex	=	1;

		MapObject.GetComponent<TweenPosition>().onFinished	=	delegate(UITweener	a)	{	OnTweenEnd();	};
	}
	
	void OnTweenEnd()
	{	
		switch(MapIndex)
		{
		case 0:
			MapPanel.clipRange	=	new Vector4(0, 0, 800, 1290);
			break;
		case 1:
			MapPanel.clipRange	=	new Vector4(800, 0, 800, 1290);			
			break;
		}
	}
	
	void	OnDragEnd()
	{
		// Distance from the current page's rest position; on page 0 a drag to x = -100 or to x =
		// 100 both give 100, above 80, so either direction switches pages.
		float	MapIndexDiff	=	Mathf.Abs(-800 * MapIndex - MapObject.transform.localPosition.x);
		
		if(MapIndexDiff	>	80)
		{
			switch(MapIndex)
			{
			case 0:
				MoveToMap2();
				break;
			case 1:
				MoveToMap1();
				break;
			}
		}
		else
		{
			switch(MapIndex)
			{
			case 0:
				MoveToMap1();
				break;
			case 1:
				MoveToMap2();
				break;
			}
		}
	}

	public void OpenJobList(GameObject btn)
	{
		// The job index is the first character of the button parent's name, so it must be a digit.
		string s	=	btn.transform.parent.name.Substring(0, 1);
		Debug.Log(s);
		int selectedJobIndex	=	Convert.ToInt32(s);

		GetjobList (selectedJobIndex);

		MapObject.SetActive(false);
		objMapName.SetActive(false);
		jobController.ShowJobList(selectedJobIndex);
		jobController.gameObject.SetActive(true);
	}

	public	void	CloseJobList()
	{
		jobController.gameObject.SetActive(false);
		MapObject.SetActive(true);
		objMapName.SetActive(true);

		jobController.ClearJobList();
	}

	public	void	JobStart(int JobIndex)
	{
		//研發用，設定10秒
		JobEndTime[JobIndex]	=	DateTime.Now.AddSeconds(10);										

		IsJobStart[JobIndex]	=	true;
		objJobCountDown[JobIndex].SetActive(true);
		JobCountdown(JobIndex);
	}

	void	JobCountdown(int JobIndex)
	{
		TimeSpan s = JobEndTime[JobIndex] - DateTime.Now;
		if(s.TotalSeconds >= 0)
		{
			// Fields are not zero-padded, so nine seconds left shows as 0:0:9.
			lblCountDownTime[JobIndex].text	=	s.Hours.ToString() + ":" + s.Minutes.ToString() + ":" + s.Seconds.ToString();
		}
		//結束
		else
		{
			IsJobStart[JobIndex]	=	false;
			objJobCountDown[JobIndex].SetActive(false);
		}
	}

	void	GetjobList(int index)
	{
		List<string>	tempList	=	new List<string>();

		for(int i = 1 ; i <= 5 ; i ++)
		{
			tempList.Add((1111 * i).ToString());
		}

		jobController.InitJobList(index, tempList);
	}
}
