/*
 * On Start, SetLottery(3) loads the LotteryObj prefab and flags the Contents grid to lay out
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
public class LotteryPagePanel : MonoBehaviour {
	public GameObject Contents;
	public List<GameObject> LotteryObj;
	void Start(){
		SetLottery(3);
	}
	public void SetLottery(int Count){
		GameObject obj=(GameObject)Resources.Load("UI/Prefabs/LotteryObj");
		Contents.GetComponent<UIGrid>().repositionNow=true;		
	}
}
