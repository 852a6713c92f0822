using UnityEngine;
using System;

/// <summary>
/// Revive offer after a crash, made from the "RebornPopupPanel" resource under "UI Root"; it sets
/// the global popup flag while open.
/// </summary>
public class RebornPopupPanel : MonoBehaviour
{
    private Action onReborn;
    private Action onContinue;
    private Action onGameOver;

    public static void OpenRebornPopupPanel(Action _onReborn, Action _onContinue, Action _onGameOver)
    {
        GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("RebornPopupPanel"));
        go.name = "RebornPopupPanel";
        RebornPopupPanel panel = go.GetComponent<RebornPopupPanel>();
        panel.onReborn = _onReborn;
        panel.onContinue = _onContinue;
        panel.onGameOver = _onGameOver;
        Global.popupIsOpenning = true;
    }

    /// <summary>Revives only from the ad callback, so closing without watching revives nobody.</summary>
    public void Reborn()
    {
        SingletonMonoBehaviour<AndroidInterface>.Get().PlayAd(() =>
        {
            onReborn();
            Close();
        });
    }

    public void Continue()
    {
        onContinue();
        Close();
    }

    public void GiveUp()
    {
        onGameOver();
        Close();
    }

    private void Close()
    {
        Global.popupIsOpenning = false;
        DestroyImmediate(gameObject);
    }
}
