/*
 * MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

using Game;

public class SelectedIdolPKPagePanel : MonoBehaviour
{
}
