/*
 * Destroys the whole tutorial object when its background is clicked.
 */
using UnityEngine;

public class ViewPhotoTutorialController : MonoBehaviour {

    public void OnBackgroundClick()
    {
        Destroy(gameObject);
    }
}
