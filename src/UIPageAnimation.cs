/// <summary>
/// A page that plays its own enter and leave animations and reports the end of each through the
/// handler it is given.
/// </summary>
public interface UIPageAnimation
{
    void StartUIPageAnimation(UIPageEventHandler onFinished);
    void LeaveUIPageAnimation(UIPageEventHandler onFinished);
}
