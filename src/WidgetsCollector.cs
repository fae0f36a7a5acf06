/*
 * Holds an assignable object array and drops the reference when destroyed.
 */
using UnityEngine;

public class WidgetsCollector : MonoBehaviour
{

    public Object[] collects;

    void OnDestroy()
    {
        collects = null;
    }

}
