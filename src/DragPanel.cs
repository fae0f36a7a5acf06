/*
 * Drives up to three vertical scroll pickers built from NGUI panels and grids of generated labels.
 * initDrag must run first to create each DragItem, which the caller then fills.
 * DragPanelItemManager must follow to bind SubDrag/SubGrid and build the labels, because Update
 * reads both arrays every frame. Ring-type pickers snap back by one cell whenever they drift past
 * half a cell and rotate LabelInfo, so they wrap endlessly. Label colours are blended each frame
 * by the scroll offset, darkest at the selected row. OnReSetCorrelationValue fires with 0 every
 * frame and with a picker's id on each wrap.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragPanel : MonoBehaviour {
    public delegate void OkBtnClick();
    public delegate void ReSetCorrelationValue(int id);

    public DragItem[] dragItem = new DragItem[3];
    public DragPanelObj[] dragPanelObj = new DragPanelObj[3];
    public enum DragType {
        Up, Down, Right, Left, NoMove, 
    }
    private GameObject UILabelBtn;
    public UIFont uiFont;
    public GameObject[] SubDrag;
    public GameObject[] SubGrid;

    /// <summary>
    /// Per-picker settings: maxCount labels are built from LabelInfo, and infoCount bounds the
    /// selectable index. adjustmentCount is the starting row and the ring reference row. index is
    /// the current selection.
    /// </summary>
    public class DragItem {
        public int id = -1;
        public bool enable;
        public bool IsUsingRingType;
		public int maxCount;
		public int index;
		public int infoCount;
		public string unitName = string.Empty;
		public int adjustmentCount;

		public List<GameObject> BtnList;
		public List<string> LabelInfo;
	}
	
	public class DragPanelObj {
        public Vector4 initClipValue;
        public Vector3 initPanelPos;
        public float itemHeight;
        public GameObject dragPanel;
		public UIPanel uiPanel;
		public UIGrid uiGrid;
		public SpringPanel springPanel;
	}

    /// <summary>
    /// Index 0 is the selected-row colour (black), 1 is the neighbour grey, and 2 is the farther,
    /// lighter grey.
    /// </summary>
    private Color[] BtnTextColor = new Color[3];
    public OkBtnClick OnOkBtnClick;
    public ReSetCorrelationValue OnReSetCorrelationValue;
	private bool LBtnEnable;

	void Awake () {
		BtnTextColor [0] = new Color (0,0,0);
		BtnTextColor [1] = new Color (100f/255f,100f/255f,100f/255f);
		BtnTextColor [2] = new Color (150f/255f,150f/255f,150f/255f);
    }

    void Update() {
        for (int i = 0; i < 3; i++) {
            if (dragItem[i].IsUsingRingType) {
				RingDrag(dragPanelObj[i],dragItem[i]);
            }
			// Runs for every picker; SetBtnValue returns at once for disabled ones.
			SetBtnValue(i);
        }
		if (OnReSetCorrelationValue != null) {
			OnReSetCorrelationValue (0);
		}
    }

	public void initDrag() { 
		for(int i=0;i<3;i++){
			dragItem [i] = new DragItem ();
			dragItem [i].LabelInfo = new List<string> ();
		}
	}
	public void DragPanelItemManager(){
		for (int i = 0; i < 3; i++) {
			dragPanelObj[i]= new DragPanelObj();
			dragPanelObj[i].dragPanel = SubDrag[i];
			dragPanelObj [i].initClipValue = SubDrag [i].GetComponent<UIPanel> ().clipRange;
			dragPanelObj[i].uiPanel = SubDrag[i].GetComponent<UIPanel> ();
			dragPanelObj[i].uiGrid = SubGrid[i].GetComponent<UIGrid> ();
			dragPanelObj[i].springPanel = SubDrag[i].GetComponent<SpringPanel> ();

			if(dragItem [i].enable){
				SetPosFromIdx (dragPanelObj [i], dragItem [i].adjustmentCount);
				SetDragBtn (dragItem [i],i);
			}
		}
	}
	private void AddDragBtn(List<GameObject> btnList,int idx){
		// An empty GameObject serves as the template for AddChild and is destroyed once the child
		// has been made. UIDragPanelContents lets a drag on the label scroll its panel, and the
		// collider gives it a hit area.
		UILabelBtn = new GameObject();
		GameObject obj = NGUITools.AddChild(SubGrid[idx],UILabelBtn);
		obj.AddComponent<UILabel>();
		obj.GetComponent<UILabel>().font = uiFont;
		obj.transform.localScale = new Vector3(40,40,0);
		obj.GetComponent<UILabel>().color = BtnTextColor[2];
		obj.AddComponent<UIDragPanelContents>();
		obj.AddComponent<BoxCollider>();
		obj.GetComponent<BoxCollider>().size = new Vector3(5.5f,1.5f,0);
		btnList.Add(obj);
		Object.DestroyImmediate (UILabelBtn);
	}

    /// <summary>
    /// Scrolls to row idx. Example: with cellHeight 50 and idx 3, the panel and spring target move
    /// to y 150 while the clip centre moves to initial y minus 150, so the visible window stays in
    /// place.
    /// </summary>
    public void SetPosFromIdx(DragPanelObj obj, int idx) {
        Vector3 vector;
        vector = new Vector3();
        Vector4 vector2;
        vector2 = new Vector4();
        vector = obj.uiPanel.transform.localPosition;
        vector.y = idx * obj.uiGrid.cellHeight;
        obj.dragPanel.transform.localPosition = vector;
        obj.springPanel.target = vector;
        vector2 = obj.uiPanel.clipRange;
        vector2.y = obj.initClipValue.y - vector.y;
        obj.uiPanel.clipRange = vector2;
    }

	private void SetDragBtn(DragItem dragItem,int idx){
        if (dragItem.enable) {
            dragItem.BtnList = new List<GameObject>();
            for (int i = 0; i < dragItem.maxCount; i++) {
                AddDragBtn(dragItem.BtnList,idx);
                // Pads names to three digits, so label 7 becomes "007" and 42 becomes "042".
                // LabelInfo must hold at least maxCount entries.
                string zero = i < 10 ? "00" : (i < 100) ? "0" : string.Empty;
				dragItem.BtnList [i].name = zero + i.ToString ();
				dragItem.BtnList[i].GetComponent<UILabel>().text = dragItem.LabelInfo[i] + dragItem.unitName;
			}
        }
	}
    public void GetDragValue(int idx) {
        // Rounds to the nearest row and clamps it to 0..infoCount-1. Example: y 130 with
        // cellHeight 50 gives 2.6+0.5, which becomes 3.
        dragItem[idx].index = (int)(dragPanelObj[idx].uiPanel.gameObject.transform.localPosition.y / dragPanelObj[idx].uiGrid.cellHeight + 0.5f);
        if (dragItem[idx].index < 0) {
            dragItem[idx].index = 0;
        }
        if (dragItem[idx].index > dragItem[idx].infoCount - 1) {
            dragItem[idx].index = dragItem[idx].infoCount - 1;
        }
    }

	private void SetBtnValue(int idx){
        if (!dragItem[idx].enable) 
            return;

		int index;
		int StartIdx;
		Color c1;
		
		if (!dragItem [idx].IsUsingRingType) {
			
			index = (int)(dragPanelObj[idx].uiPanel.gameObject.transform.localPosition.y / dragPanelObj[idx].uiGrid.cellHeight + 0.5f);

			if (index < 0) {
				index = 0;
			}
			if (index > dragItem[idx].infoCount - 1) {
				index = dragItem[idx].infoCount - 1;
			}
			
			// StartIdx is the offset in pixels from the selected row's exact position. Example:
			// cellHeight 50 and y 110 give index 2 and StartIdx 10, so fraction 0.2 shades row 2
			// 20% toward grey 1 and row 3 20% back toward black.
			StartIdx = (int)(dragPanelObj[idx].uiPanel.gameObject.transform.localPosition.y - index * dragPanelObj[idx].uiGrid.cellHeight);
			c1 = (float)StartIdx / dragPanelObj[idx].uiGrid.cellHeight * (BtnTextColor [1] - BtnTextColor [0]);
			dragItem [idx].BtnList [index].GetComponent<UILabel> ().color = BtnTextColor [0] + c1;
			if (index < dragItem[idx].infoCount - 1) {
				c1 = (float)StartIdx / dragPanelObj[idx].uiGrid.cellHeight * (BtnTextColor [0] - BtnTextColor [1]);
				dragItem [idx].BtnList [index + 1].GetComponent<UILabel> ().color = BtnTextColor [1] + c1;
			}
			if (index > 0) {
				c1 = (float)StartIdx / dragPanelObj[idx].uiGrid.cellHeight * (BtnTextColor [2] - BtnTextColor [1]);
				dragItem [idx].BtnList [index - 1].GetComponent<UILabel> ().color = BtnTextColor [1];
			}
			if (index < dragItem [idx].infoCount - 2) {
				c1 = (float)StartIdx / dragPanelObj[idx].uiGrid.cellHeight * (BtnTextColor [1] - BtnTextColor [2]);
				dragItem [idx].BtnList [index + 2].GetComponent<UILabel> ().color = BtnTextColor [2];
			}

		}else{ 	//Is IsUsingRingType
			// Ring pickers recentre themselves, so the selected row is always adjustmentCount. The
			// branches below read rows adjustmentCount-2 through +2, so it must be between 2 and
			// maxCount-3.
			index = dragItem[idx].adjustmentCount;
			StartIdx = (int)(dragPanelObj[idx].uiPanel.gameObject.transform.localPosition.y - dragPanelObj[idx].uiGrid.cellHeight * dragItem[idx].adjustmentCount);
			// A positive offset shades the row above toward the selected colour; a negative one
			// shades the row below it.
			if (StartIdx > 0) {
				c1 = (float)StartIdx / dragPanelObj[idx].uiGrid.cellHeight * (BtnTextColor [1] - BtnTextColor [0]);
				dragItem [idx].BtnList [index].GetComponent<UILabel> ().color = BtnTextColor [0] + c1;
				c1 = (float)StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [0] - BtnTextColor [1]);
				dragItem [idx].BtnList [index + 1].GetComponent<UILabel> ().color = BtnTextColor [1] + c1;
				c1 = (float)StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [2] - BtnTextColor [1]);
				dragItem [idx].BtnList [index - 1].GetComponent<UILabel> ().color = BtnTextColor [1] + c1;
				c1 = (float)StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [1] - BtnTextColor [2]);
				dragItem [idx].BtnList [index + 2].GetComponent<UILabel> ().color = BtnTextColor [2] + c1;
			} else {
				c1 = (float)-StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [1] - BtnTextColor [0]);
				dragItem [idx].BtnList [index].GetComponent<UILabel> ().color = BtnTextColor [0] + c1;
				c1 = (float)-StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [2] - BtnTextColor [1]);
				dragItem [idx].BtnList [index + 1].GetComponent<UILabel> ().color = BtnTextColor [1] + c1;
				c1 = (float)-StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [0] - BtnTextColor [1]);
				dragItem [idx].BtnList [index - 1].GetComponent<UILabel> ().color = BtnTextColor [1] + c1;
				c1 = (float)-StartIdx / dragPanelObj [idx].uiGrid.cellHeight * (BtnTextColor [1] - BtnTextColor [2]);
				dragItem [idx].BtnList [index - 2].GetComponent<UILabel> ().color = BtnTextColor [2] + c1;
			}
		}
	}

	/// <summary>
	/// Measures drift from initPanelPos. Past half a cell, it moves the panel, clip and spring
	/// target back by one cell and rotates the labels, so the picker appears to wrap. Example:
	/// cellHeight 50, initial y 100 and current y 130 give drift 30 &gt; 25, so the panel moves to
	/// y 80.
	/// </summary>
	private void RingDrag(DragPanelObj dObj,DragItem dItem){
		Vector3 vector;
        vector = dObj.uiPanel.gameObject.transform.localPosition;
        vector.y -= dObj.initPanelPos.y;
        if (vector.y > dObj.uiGrid.cellHeight / 2f) {
            vector.y = dObj.initPanelPos.y + vector.y - dObj.uiGrid.cellHeight;
            Vector4 vector2;
            vector2 = dObj.uiPanel.clipRange;
            vector2.y += dObj.uiGrid.cellHeight;
            dObj.uiPanel.gameObject.transform.localPosition = vector;
            dObj.uiPanel.clipRange = vector2;
            vector = dObj.springPanel.target;
            vector.y -= dObj.uiGrid.cellHeight;
            dObj.springPanel.target = vector;
            ResetItemInfo(DragType.Up,dItem);
			if(OnReSetCorrelationValue != null){
				OnReSetCorrelationValue(dItem.id);
			}
            // Returns after one upward wrap, so at most one step happens per frame.
            return;
        }
        if (vector.y < -dObj.uiGrid.cellHeight / 2f) {
            vector.y = dObj.initPanelPos.y + vector.y + dObj.uiGrid.cellHeight;
            Vector4 vector3;
            vector3 = dObj.uiPanel.clipRange;
            vector3.y -= dObj.uiGrid.cellHeight;
            dObj.uiPanel.gameObject.transform.localPosition = vector;
            dObj.uiPanel.clipRange = vector3;
            vector = dObj.springPanel.target;
            vector.y += dObj.uiGrid.cellHeight;
            dObj.springPanel.target = vector;
            ResetItemInfo(DragType.Down,dItem);
			if(OnReSetCorrelationValue != null){
				OnReSetCorrelationValue(dItem.id);
			}
        }
	}

    /// <summary>
    /// Up moves the first label to the end and advances index, wrapping to 0: [A,B,C,D] becomes
    /// [B,C,D,A]. Down does the reverse, wrapping to infoCount-1. Every type, including NoMove,
    /// then rewrites the first maxCount button texts.
    /// </summary>
    public void ResetItemInfo(DragType dType,DragItem dItem) {
        switch (dType) {
            case DragType.Up:
                dItem.LabelInfo.Add(dItem.LabelInfo[0]);
                dItem.LabelInfo.RemoveRange(0, 1);
                dItem.index++;
                if (dItem.index > dItem.infoCount - 1) {
                    dItem.index = 0;
                }
                break;
            case DragType.Down:
                dItem.LabelInfo.Insert(0, dItem.LabelInfo[dItem.LabelInfo.Count - 1]);
                dItem.LabelInfo.RemoveRange(dItem.LabelInfo.Count - 1, 1);
                dItem.index--;
                if (dItem.index < 0) {
                    dItem.index = dItem.infoCount - 1;
                }
                break;
			case DragType.NoMove:
                break;
        }
        for (int i = 0; i < dItem.maxCount; i++) {
            dItem.BtnList[i].GetComponent<UILabel>().text = dItem.LabelInfo[i] + dItem.unitName;
        }
    }
    /************************************************** ok btn func ********************************************************/
    public void BtnClick() {
        // The click sound plays only when a handler is attached.
        if (OnOkBtnClick != null) {
            GameAudioManager.PlaySound("Sound/SE/Click");
            OnOkBtnClick();
        }
    }
}
