/*
 * Inspector references VoteListPage reads: entry animation, button grid, and removable Contents.
 */
using UnityEngine;

public class VoteListPagePanel : MonoBehaviour {

	public Animation m_Animation;
	public UIGrid VoteBtnGrid;
	public GameObject Contents;
	
}
