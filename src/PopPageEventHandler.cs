/*
 * Unity component that only carries an assignable parameterless callback field.
 */
using UnityEngine;

public class PopPageEventHandler : MonoBehaviour
{
    public delegate void OnPopPageEvent();
    public OnPopPageEvent m_OnPopPageEvent;
}
