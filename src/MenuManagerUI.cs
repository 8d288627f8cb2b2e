using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's gift panel: says what the gift was and how long until the next one.
/// </summary>
public class MenuManagerUI : MonoBehaviour {
    public static MenuManagerUI Instance;

    public GameObject giftPanel;
    public Text giftText;
    public Text nextGiftText;
    public int giftGems = 50;

    private void Awake() {
        Instance = this;
    }

    public void OpenGiftPanel(bool characterGift, TimeSpan nextGift) {
        if (characterGift) {
            giftText.text = CharacterManager.GetInstance().unlockRandomCharacter();
        } else {
            ResourceManager.GetInstance().addGem(giftGems);
            giftText.text = giftGems + " Gems";
        }

        nextGiftText.text = string.Format("{0}h {1}m", (int)nextGift.TotalHours, nextGift.Minutes);
        giftPanel.SetActive(true);
    }
}
