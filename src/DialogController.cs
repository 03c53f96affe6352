/*
 * Opens native UI from the game: ShowDialog calls a ShowDialog method on Unity's current Android
 * activity, and ShowPingLun opens the App Store review page for an app id, then reports 0 to its
 * callback at once, whatever the user does.
 */
using System;
using UnityEngine;

/// <summary>
/// 原生对话框与评论页
/// </summary>
public class DialogController
{
    /// <summary>
    /// 通过安卓Activity显示对话框
    /// </summary>
    public static void ShowDialog(string message, string title, string buttonText)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowDialog", message, title, buttonText);
    }

    /// <summary>
    /// 打开商店评论页，完成后回调0
    /// </summary>
    public static void ShowPingLun(string appId, Action<int> onComplete)
    {
        Application.OpenURL("https://apps.apple.com/app/id" + appId + "?action=write-review");
        onComplete(0);
    }
}
