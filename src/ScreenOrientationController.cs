/*
 * Switches the screen to portrait or landscape, then returns control to auto-rotation with a
 * chosen set of allowed orientations. Each setter first forces a concrete orientation if the
 * current one is of the other kind. It then sets the four autorotate flags and last sets
 * AutoRotation, so the device can turn only among the allowed orientations.
 */
using UnityEngine;

public class ScreenOrientationController {

    public static void PortraitAndOnlyPortrait() {
        // Forcing Portrait first means the screen starts upright even when landscape was showing
        // before rotation is limited.
        if (!IsInPortrait())
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        // With both landscape flags off, the device can only turn between Portrait and
        // PortraitUpsideDown.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    public static void Auto() {
        if (IsInPortrait())
        {
            Portrait();
        }
        else if (IsInLandscape()) {
            Landscape();
        }
        else {
            // default mode is landscape
            Landscape();
        }
    }

    public static void Portrait() {
        if (!IsInPortrait())
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
		
        // All four orientations are allowed here. This method differs from Landscape() only in the
        // orientation it starts from.
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    public static void Landscape() {
        if (!IsInLandscape())
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    public static void LandscapeAndOnlyLandscape() {
        if (!IsInLandscape())
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        // This mirrors PortraitAndOnlyPortrait: with the portrait flags off, rotation stays within
        // LandscapeLeft and LandscapeRight.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    public static bool IsUnknown() {
        return Screen.orientation == ScreenOrientation.Unknown;
    }

    public static bool IsInPortrait() {
        return Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
    }

    public static bool IsInLandscape() {
        return Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight;
    }
}
