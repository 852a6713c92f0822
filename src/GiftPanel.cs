/*
 * Shows a gift offer popup built from the GiftPanel prefab under UI Root; the static opener stores
 * the gift index and callbacks, and Close clears the shared popup flag, runs the close callback
 * and destroys the panel.
 */
using UnityEngine;
using System;

public class GiftPanel : MonoBehaviour
{
    public UITexture giftBg;
    public Texture2D[] giftBgs;

    private int giftIndex;

    private Action onPurchaseConfirm;
    private Action onClose;

    public static void OpenGiftPanel(int _giftIndex,Action _onPurchaseConfirm,Action _onClose = null)
    {
        GameObject gpObj = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("GiftPanel"));
        gpObj.name = "GiftPanel";
        GiftPanel gp = gpObj.GetComponent<GiftPanel>();
        gp.giftIndex = _giftIndex;
        gp.onPurchaseConfirm = _onPurchaseConfirm;
        gp.onClose = _onClose;
        gp.Init();
    }

    private void Init()
    {
        Global.popupIsOpenning = true;
        // Textures are counted from gift 2, so gift 3 uses giftBgs[1].
        this.giftBg.mainTexture = giftBgs[giftIndex-2];
    }


    public void Buy()
    {
		// The confirm callback runs only after the ad, and Close follows it, so onClose runs after
		// a purchase too.
		SingletonMonoBehaviour<AndroidInterface> .Get().PlayAd(()=>{
			this.onPurchaseConfirm();
			this.Close();
		});
    }


    public void Close()
    {
		Global.popupIsOpenning = false;
        if (this.onClose != null)
        {
            this.onClose();
        }
        DestroyImmediate(this.gameObject);
    }

}
