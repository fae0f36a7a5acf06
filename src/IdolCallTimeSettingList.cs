/*
 * Drives one endless 24-hour scroll wheel. TimeString is a ring of "HH:00" strings copied onto the
 * grid's labels by index. Every frame, Update checks the drag panel. Once the panel has moved more
 * than half a grid cell, it is pulled back by one cell and the ring turns one step, so a fixed set
 * of labels can spin forever. SetTimeTo places the chosen hour at index 3, which the picker
 * classes read as the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class IdolCallTimeSettingList : MonoBehaviour {
	
	public GameObject DragPanel;
	public GameObject Grid;
	/// <summary>
	/// Filled in Start from children named "0Label", "1Label" and so on, one per grid child, in
	/// index order.
	/// </summary>
	List<UILabel> Timelbl = new List<UILabel>();
	int defaultTime = 0;
	string[] DefaultTimeString = {	"00:00",
										"01:00",
										"02:00",
										"03:00",
										"04:00",
										"05:00",
										"06:00",
										"07:00",
										"08:00",
										"09:00",
										"10:00",
										"11:00",
										"12:00",
										"13:00",
										"14:00",
										"15:00",
										"16:00",
										"17:00",
										"18:00",
										"19:00",
										"20:00",
										"21:00",
										"22:00",
										"23:00"};
	
	/// <summary>
	/// Public so the picker classes can read TimeString[3] as the selected hour.
	/// </summary>
	public string[] TimeString = {	"00:00",
										"01:00",
										"02:00",
										"03:00",
										"04:00",
										"05:00",
										"06:00",
										"07:00",
										"08:00",
										"09:00",
										"10:00",
										"11:00",
										"12:00",
										"13:00",
										"14:00",
										"15:00",
										"16:00",
										"17:00",
										"18:00",
										"19:00",
										"20:00",
										"21:00",
										"22:00",
										"23:00"};
	
	float TimelblSizeX;
	float TimelblSizeY;
	
	float GridCellHeight;
	
	
	void Start()
	{
		GridCellHeight = Grid.GetComponent<UIGridEx>().cellHeight;
		
		for (int i = 0; i < Grid.transform.childCount; i++)
		{
			Timelbl.Add(Grid.transform.FindChild(i.ToString() + "Label").GetComponent<UILabel>());
		}
		
		TimelblSizeX = Timelbl[0].transform.localScale.x;
		TimelblSizeY = Timelbl[0].transform.localScale.y;
		SetTimeTo(defaultTime);
	}
	
	void Update()
	{	
		ResetDragPanel();
	}
	
	/// <summary>
	/// Example with a cell height of 60: a panel at y = 35 moves to -25, its clip range moves up 60
	/// so the clipped area stays put on screen, and its SpringPanel target also drops 60 so a
	/// running spring keeps the same relative aim. The ring then turns one step, so each label
	/// takes the text of the label after it.
	/// </summary>
	private void ResetDragPanel()
	{
		Vector3 pos = DragPanel.transform.localPosition;
		Vector4 clipR;
		if (pos.y > GridCellHeight / 2)
		{
			pos.y = pos.y - GridCellHeight;
			clipR = DragPanel.GetComponent<UIPanel>().clipRange;
			clipR.y = clipR.y + GridCellHeight;
			DragPanel.transform.localPosition = pos;
			DragPanel.GetComponent<UIPanel>().clipRange = clipR;
			//spring
			pos = DragPanel.GetComponent<SpringPanel>().target;
			pos.y = pos.y - GridCellHeight;
			DragPanel.GetComponent<SpringPanel>().target = pos;
			ResetTime(1);
		}
		else if (pos.y < -GridCellHeight / 2)
		{
			pos.y = pos.y + GridCellHeight;
			clipR = DragPanel.GetComponent<UIPanel>().clipRange;
			clipR.y = clipR.y - GridCellHeight;
			DragPanel.transform.localPosition = pos;
			DragPanel.GetComponent<UIPanel>().clipRange = clipR;
			//spring
			pos = DragPanel.GetComponent<SpringPanel>().target;
			pos.y = pos.y + GridCellHeight;
			DragPanel.GetComponent<SpringPanel>().target = pos;
			ResetTime(-1);
		}
	}
	
	private void ResetTimeObj()
	{
		Vector3 pos = DragPanel.transform.localPosition;
		int index = (Timelbl.Count - 1) / 2;
		Vector3 Capacity = Timelbl[index].transform.localPosition;
		float TimelblSizeChange = 0.75f;
		float tempSizeChange = 0;
		
		tempSizeChange = (1-TimelblSizeChange) * pos.y / GridCellHeight;
		if (tempSizeChange < 0)				tempSizeChange = -tempSizeChange;
		
		Capacity = new Vector3(TimelblSizeX * (1-tempSizeChange),TimelblSizeY * (1-tempSizeChange), 1);
		Timelbl[index].transform.localScale = Capacity;
			
		for (int i = 1; i < (Timelbl.Count - 1) / 2 + 1; i ++)
		{
			tempSizeChange = (1-TimelblSizeChange) * pos.y / GridCellHeight;
			Capacity = new Vector3(TimelblSizeX * (TimelblSizeChange + tempSizeChange),TimelblSizeY * (TimelblSizeChange + tempSizeChange), 1);
			Timelbl[index + i].transform.localScale = Capacity;
			
			Capacity = new Vector3(TimelblSizeX * (TimelblSizeChange - tempSizeChange),TimelblSizeY * (TimelblSizeChange - tempSizeChange), 1);
			Timelbl[index - i].transform.localScale = Capacity;
			
			TimelblSizeChange = TimelblSizeChange * TimelblSizeChange;
		}
	}

	
	/// <summary>
	/// Only the sign of turnTo matters: zero does nothing, any positive value turns one step
	/// forward and any negative value one step back, each with a slide sound.
	/// </summary>
	private void ResetTime(int turnTo)
	{
		if (turnTo < 0)
		{
			GameAudioManager.PlaySound("Sound/SE/Slide");
			SetTimeString(-1);
			SetTimelbl();
		}
		else if (turnTo > 0)
		{
			GameAudioManager.PlaySound("Sound/SE/Slide");
			SetTimeString(1);
			SetTimelbl();
		}
	}
	
	/// <summary>
	/// Label i shows TimeString[i], so there must be no more than 24 labels or the indexing fails.
	/// </summary>
	private void SetTimelbl()
	{
		for (int i = Timelbl.Count - 1; i >= 0; i--)
		{
			Timelbl[i].text = TimeString[i];
		}
	}

	/// <summary>
	/// Rotates the 24 entries by one: a negative turnTo moves each entry up one index with 23
	/// wrapping to 0, and a positive one moves each down with 0 wrapping to 23.
	/// </summary>
	private void SetTimeString(int turnTo)
	{
		if (turnTo < 0)
		{
			string temp;
			temp = TimeString[23];
			for (int i = 23; i >= 0; i--)
			{
				if (i == 0)		TimeString[i] = temp;
				else			TimeString[i] = TimeString[i-1];
			}
		}
		else if (turnTo > 0)
		{
			string temp;
			temp = TimeString[0];
			for (int i = 0; i < 24; i++)
			{
				if (i == 23)	TimeString[i] = temp;
				else			TimeString[i] = TimeString[i+1];
			}
		}
	}
	
	/// <summary>
	/// From the hour-ordered table, three back turns put "00:00" at index 3, then each forward turn
	/// advances it; turnTo 8 leaves "08:00" at index 3 with 05:00 to 07:00 above it.
	/// </summary>
	public void SetTimeTo(int turnTo)
	{
		TimeString = DefaultTimeString;
		
		for (int i = 0; i < 3; i++)
		{
			SetTimeString(-1);
		}
		
		for (int i = 0; i < turnTo; i++)
		{
			SetTimeString(1);
		}
		
		SetTimelbl();
	}
	
	/// <summary>
	/// Write-only and read only by Start, so it must be set before Start runs to affect the wheel.
	/// </summary>
	public int DefaultTime
	{
		set
		{
			defaultTime = value;
		}
	}
	
}
