using UnityEngine;

/// <summary>
/// The component of an animation pack (BuiltResource/Animations/Pack/&lt;pack&gt;): the clips it
/// carries, which AssetModel.LoadAnimationPack caches by name.
/// </summary>
public class AnimationModel : MonoBehaviour
{
    public AnimationClip[] clips;
}
