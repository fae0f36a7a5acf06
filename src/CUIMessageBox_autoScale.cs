/*
 * Grows a dialog's two background objects and moves the dialog up when its message label's
 * relative height is at least 3. The growth is recorded in ScaleHight so the message box scripts
 * can move their buttons down by a matching amount.
 */
using UnityEngine;


//CUIMessageBox_autoScale 的主要功能是: 当消息正确显示时，自动改变Messagebox的大小；
//AutoScale的用途不止这一个用途，它还可以被用于其他相关场合。

public class CUIMessageBox_autoScale : MonoBehaviour {

    //目前AutoScale仅在MessageBox中起作用，它的作用是：在messagebox中显示较多字符串无法完全显示时，自动调整messagebox的大小和位置。
    public GameObject Backeground1; //标题层,Additional Necessary.
    public GameObject Backeground2; //Messagebox主体中较大的灰色绘图，Necessary.
    public UILabel    DisplayLabel; //显示信息的主要标签，MessageBox中的消息所使用的标签 Necessary.
    public float      ScaleHight;

    public void Awake()
    {
    }

	// Use this for initialization
	void Start () {
        OnLabelSizeChanged();
    }

    public void OnLabelSizeChanged()
    {
        // Below 3, nothing changes and ScaleHight is 0. Each call adds to the current scale and
        // position rather than setting them, so a value of 4 adds 56 to the height and 32 to y
        // every time it runs.
        float detalScaleHight = this.DisplayLabel.relativeSize.y;
        if (detalScaleHight < 3)
        {
            this.ScaleHight = 0;
            return;
        }
        Vector3 tmpVector = this.Backeground1.transform.localScale;
        tmpVector.y = tmpVector.y + detalScaleHight * 14;

        this.Backeground1.transform.localScale = tmpVector;
        this.Backeground2.transform.localScale = new Vector3(tmpVector.x - 46.8f, tmpVector.y - 44.8f, tmpVector.z);
        this.ScaleHight = detalScaleHight;

        Vector3 tmpVector2 = this.gameObject.transform.localPosition;
        tmpVector2.y = tmpVector2.y + this.ScaleHight * 8;
        this.gameObject.transform.localPosition = tmpVector2;
      
    }
}
