using UnityEngine;
using System;

/// <summary>
/// The game's bridge to the Android side: rewarded ads, level events and quitting.
/// </summary>
public class AndroidInterface : SingletonMonoBehaviour<AndroidInterface>
{
    /// <summary>Shows the garage's contact button; false until the Android side says otherwise.</summary>
    public static bool contactUsControl = false;

    /// <summary>onWatched runs only when the Android side reports the ad watched.</summary>
    public void PlayAd(Action onWatched)
    {
        AndroidHost.ShowRewardedAd(onWatched);
    }

    public void Pause()
    {
        AndroidHost.Call("pause");
    }

    public void LevelStart()
    {
        AndroidHost.Call("levelStart");
    }

    public void LevelFinish()
    {
        AndroidHost.Call("levelFinish");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
