/*
 * Data asset for one store upgrade: upgradeType picks the stat that OnPurchaseUpgrade changes,
 * percentageValue sizes the step, and cost times purchaseMultiplier gives the current price.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Player Upgrade", menuName = "Scriptable Objects/Player Upgrade")]
public class PlayerUpgrade : ScriptableObject
{
    public UpgradeType upgradeType;
    public Sprite sprite;
    public float percentageValue;
    public int cost;
    public int purchaseMultiplier;

    public enum UpgradeType
    {
        HealthMax,
        HealthRegen,
        Ammo,
        OxygenRegen,
        OxygenMax,
        WeaponDamage,
    }
}
