/*
 * Holds the roulette page's widget references and hides the wheel plate on Start. SetNumValue
 * renders a number to one decimal place across four digit labels and blanks leading zeros.
 */
using UnityEngine;

/// <summary>
/// 綁定在 RoulettePagePanel.prefab 上。
/// </summary>
public class RoulettePagePanel: MonoBehaviour {
    public GameObject Contents;

    public GameObject Headingbar;

    public UILabel CountInfo;

    public UILabel[] NumValue;

    public GameObject Plate;

    public GameObject NormalTitle;

    public GameObject NoTicketTitle;

    public UIButtonMessage GoToGiftPage;

	// Use this for initialization
	void Start () {
        Plate.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SetNumValue(float num)
    {
        // Cast truncates. 6.0 becomes 60, shown as "", "", "6", "0"; 100 becomes 1000, shown as
        // "1", "0", "0", "0"; and 0 blanks all four labels.
        int value = (int)(num * 10);
        NumValue[0].text = (value / 1000).ToString();
        NumValue[1].text = ((value % 1000) / 100).ToString();
        NumValue[2].text = ((value % 100) / 10).ToString();
        NumValue[3].text = (value % 10).ToString();
        for (int i = 0; i < 4; ++i)
        {
            if (NumValue[i].text == "0")
            {
                NumValue[i].text = "";
            }
            else
                break;
        }
    }
}
