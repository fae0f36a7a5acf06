using UnityEngine;

/// <summary>
/// Removes its object timeToDestroy seconds after it starts, so a particle can be fired and
/// forgotten. The value is read in Start, so setting it right after the object is made still counts.
/// </summary>
public class SelfDestroy : MonoBehaviour {
	public float timeToDestroy;

	void Start()
	{
		Destroy(gameObject, timeToDestroy);
	}
}
