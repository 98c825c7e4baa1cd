/*
 * Wraps three native iOS functions linked under "__Internal": an alert view, and starting or
 * stopping an activity indicator. Each public method calls native code only on the iPhone player
 * and does nothing elsewhere.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public static class UIKit {
#region External
    [DllImport ("__Internal", EntryPoint = "UIKit_AlertView")]
	private static extern void UIKit_AlertView(string title, string message, string cancelButtonTitle);
    
    [DllImport ("__Internal", EntryPoint = "UIKit_StartUIActivityIndicatorView")]
    private static extern void UIKit_StartUIActivityIndicatorView(string title);

    [DllImport ("__Internal", EntryPoint = "UIKit_StopUIActivityIndicatorView")]
    private static extern void UIKit_StopUIActivityIndicatorView();
#endregion

#region Testing
    public static void alertView(string title, string message, string cancelButtonTitle)
    {
        // P/Invoke binds an entry point on its first call, so this check keeps other players from
        // ever resolving the native symbols.
        if (RuntimePlatform.IPhonePlayer == Application.platform) {
            UIKit_AlertView(title, message, cancelButtonTitle);
        }
    }

    public static void StartUIActivityIndicatorView(string title)
    {
        if (RuntimePlatform.IPhonePlayer == Application.platform) {
            UIKit_StartUIActivityIndicatorView(title);
        }
    }

    public static void StopUIActivityIndicatorView()
    {
        if (RuntimePlatform.IPhonePlayer == Application.platform) {
            UIKit_StopUIActivityIndicatorView();
        }
    }
#endregion
}
