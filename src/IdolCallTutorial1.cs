/*
 * Raises the optional OnGoToNextStep event when GoToNextStep runs, if a listener is set.
 */
using UnityEngine;

public class IdolCallTutorial1 : MonoBehaviour
{

    // Event defined
    public delegate void goToNextStep();
    public goToNextStep OnGoToNextStep;

    void GoToNextStep()
    {
        if (OnGoToNextStep != null)
            OnGoToNextStep();
    }
	
	public UILabel Tip1;
}
