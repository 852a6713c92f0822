/*
 * Creates the coin-offer popup under "UI Root" from the "CoinPopupPanel" prefab in Resources and
 * stores the confirm callback. It also sets Global.popupIsOpenning. Buy plays an ad, then runs the
 * callback and closes. Close clears the flag and destroys the popup.
 */
using UnityEngine;
using System;

public class CoinPopupPanel : MonoBehaviour
{
	private Action onPurchaseConfirm;


	public static void OpenCoinPopupPanel(Action _onPurchaseConfirm)  {		
		GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("CoinPopupPanel"));
		go.name = "CoinPopupPanel";
		CoinPopupPanel panel = go.GetComponent<CoinPopupPanel>();
		panel.onPurchaseConfirm = _onPurchaseConfirm;
		panel.Init();
	}

	private void Init(){
		Global.popupIsOpenning = true;
	}


	public void Buy(){
		
		SingletonMonoBehaviour<AndroidInterface>.Get().PlayAd(() =>
			{
				onPurchaseConfirm();
				Close();
			});
	
	}

	public void Close() {
		Global.popupIsOpenning = false;
		DestroyImmediate(gameObject);
	}
}
