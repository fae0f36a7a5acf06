/*
 * A component with no fields or behaviour.
 */
using UnityEngine;

public class TextResize : MonoBehaviour {
}
