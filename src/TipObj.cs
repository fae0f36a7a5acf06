using UnityEngine;

/// <summary>
/// Tip shown beside the quick reply button; the chat page writes its text.
/// </summary>
public class TipObj : MonoBehaviour {
	public GameObject Text;
}
