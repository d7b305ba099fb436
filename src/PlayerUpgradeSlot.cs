/*
 * A store slot that shows its upgrade's sprite and, on click, buys the upgrade and refreshes which
 * upgrades can be purchased.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUpgradeSlot : MonoBehaviour
{
    public Image image;
    public Image purchasedImage;
    public Button button;
    public PlayerUpgrade data;

    /// <summary>
    /// Needs data assigned first. Each call adds another click listener, so it should run only once
    /// per slot.
    /// </summary>
    public void Setup()
    {
        image.sprite = data.sprite;
        button.onClick.AddListener(() => {
            Singleton<PlayerController>.Instance.OnPurchaseUpgrade(data);
            Singleton<UIManager>.Instance.SetPurchasablesState();
        });
    }

}
