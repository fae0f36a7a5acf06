/*
 * Holds scene references for one call record entry's icon, labels and button.
 */
using UnityEngine;

public class CallRecordItem : MonoBehaviour
{
	public GameObject Icon;
	public UILabel IdolName;
	public UILabel GetCallDate;
	public UILabel GetCallTime;
	public GameObject Button;
	public UILabel HideingCallTimeInfo;
}
