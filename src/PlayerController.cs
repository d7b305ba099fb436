/*
 * First-person player controller that also owns oxygen, health, junk and upgrades. Mouse Y pitch
 * is gathered in Update and applied to the camera in FixedUpdate, together with yaw and
 * CharacterController movement; input is skipped while the UI is shown. Bubble domes add and
 * remove themselves in the safe and unsafe lists, and each frame these lists decide whether oxygen
 * refills, which also drains a dome and refills ammo, or oxygen drains. Oxygen in turn decides
 * whether health drains or regenerates, and the Death scene is loaded at zero health. Store
 * upgrades raise stats and spend junk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : Singleton<PlayerController>
{
    [Header("Rotation")]
    [SerializeField] private Camera cam;
    [SerializeField] private float rotationalDegreesPerSecond;
    /// <summary>
    /// Accumulated camera pitch in degrees, kept between minVerticalAngle and maxVerticalAngle.
    /// </summary>
    private float angle;
    [SerializeField] private float minVerticalAngle;
    [SerializeField] private float maxVerticalAngle;

    [Header("Movement")]
    [SerializeField] private CharacterController characterControler;
    [SerializeField] private float speed;

    [Header("Weapon")]
    public WeaponController weaponController;

    [Header("Oxygen")]
    [SerializeField] private float baseMaxOxygen;
    [SerializeField] private float maxOxygen;
    public float oxygen;
    [SerializeField] private float baseOxygenGainPerTick;
    [SerializeField] private float oxygenGainPerTick;
    [SerializeField] private float oxygenLossPerTick;

    [Header("Health")]
    [SerializeField] private float baseMaxHealth;
    [SerializeField] private float maxHealth;
    public float health;
    [SerializeField] private float baseHealthGainPerTick;
    [SerializeField] private float healthGainPerTick;
    [SerializeField] private float oxygenHealthLossPerTick;

    [Space(10)]
    [SerializeField] public List<BubbleDome> safeBubbleDomes = new List<BubbleDome>();
    [SerializeField] public List<BubbleDome> unsafeBubbleDomes = new List<BubbleDome>();

    [Space(10)]
    public int junk;

    public bool isInSafeBubbleZone
    {
        get { return safeBubbleDomes.Count > 0; }
    }
    public bool isInUnsafeBubbleZone
    {
        get { return unsafeBubbleDomes.Count > 0; }
    }
    public bool canTakeOxygen
    {
        get { return (oxygen < maxOxygen); }
    }

    private void Awake()
    {
        base.Awake();

    }

    private void Update()
    {
        if (!Singleton<UIManager>.Instance.isShown)
        {
            angle += -Input.GetAxis("Mouse Y") * rotationalDegreesPerSecond * Time.deltaTime;
            angle = Mathf.Clamp(angle, minVerticalAngle, maxVerticalAngle);

            // Firing happens only on the key-down frame and only while no UI is shown. Ammo still
            // refills in a safe zone while the UI is open.
            if (Input.GetKeyDown(weaponController.shootKey))
            {
                weaponController.FireProjectile();
            }
        }

        if (isInSafeBubbleZone)
        {
            weaponController.RefillAmmoOverTime();
        }

        HandleOxygen();
        HandleHealth();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so movement and yaw scale per
    /// physics step.
    /// </summary>
    private void FixedUpdate()
    {
        if (Singleton<UIManager>.Instance.isShown)
            return;

        // Apply movement
        characterControler.Move((transform.forward * Input.GetAxisRaw("Vertical") + transform.right * Input.GetAxisRaw("Horizontal")) * speed * Time.deltaTime);

        // Apply rotation
        transform.eulerAngles += Vector3.up * Input.GetAxisRaw("Mouse X") * rotationalDegreesPerSecond * Time.deltaTime;
        cam.transform.localEulerAngles = Vector3.right * angle;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering the main dome shows the store prompt and allows the store to be toggled;
        // leaving undoes both.
        if (other.gameObject.CompareTag("MainBubbleDome"))
        {
            Singleton<UIManager>.Instance.SetOpenStoreUIPromptActive(true);

            Singleton<UIManager>.Instance.canToggleStore = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("MainBubbleDome"))
        {
            Singleton<UIManager>.Instance.SetOpenStoreUIPromptActive(false);

            Singleton<UIManager>.Instance.canToggleStore = false;
        }
    }

    /// <summary>
    /// Adds oxygen per second, scaled by frame time and clamped to maxOxygen. It does nothing once
    /// oxygen is full.
    /// </summary>
    public void RecieveOxygen(float oxygen)
    {
        if (this.oxygen == maxOxygen)
            return;

        this.oxygen = Mathf.Clamp(this.oxygen + oxygen * Time.deltaTime, 0, maxOxygen);
    }

    /// <summary>
    /// Only the first dome that is both consumable and enlarged is drained each frame; the break
    /// stops after it.
    /// </summary>
    private void ConsumeDomes()
    {
        for (int i = 0; i < safeBubbleDomes.Count; i++)
        {
            if (safeBubbleDomes[i].consumable && safeBubbleDomes[i].hasEnlarged)
            {
                safeBubbleDomes[i].Consume();
                break;
            }
        }
    }

    private void HandleOxygen()
    {
        // Standing in both a safe and an unsafe dome leaves oxygen unchanged.
        if(safeBubbleDomes.Count > 0 && unsafeBubbleDomes.Count > 0)
        {
            return;
        }

        if (isInSafeBubbleZone)
        {
            // The clamp makes oxygen land exactly on maxOxygen. For example, 95 plus 20 per second
            // over 0.5 seconds gives 105, which is clamped to 100. Domes are drained only while
            // oxygen is still below that value.
            if (oxygen != maxOxygen)
            {
                oxygen = Mathf.Clamp(oxygen + oxygenGainPerTick * Time.deltaTime, 0, maxOxygen);

                
                Singleton<UIManager>.Instance.UpdateOxygen();

                ConsumeDomes();
            }
        }
        else if (oxygen > 0)
        {
            oxygen = Mathf.Clamp(oxygen - oxygenLossPerTick * Time.deltaTime, 0, maxOxygen);

            Singleton<UIManager>.Instance.UpdateOxygen();
        }
    }

    /// <summary>
    /// Relies on the exact 0 and maxOxygen values that the clamps produce: health drains only at
    /// zero oxygen and regenerates only at full oxygen.
    /// </summary>
    private void HandleHealth()
    {
        if (oxygen == 0 && health > 0)
        {
            health = Mathf.Clamp(health - oxygenHealthLossPerTick * Time.deltaTime, 0, maxHealth);

            Singleton<UIManager>.Instance.UpdateHealth();

            if (health <= 0)
            {

                // The cursor is freed and shown again because CursorManager locked it, then the
                // Death scene is loaded.
                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = true;
                SceneManager.LoadScene("Death");
            }
        }
        else if (oxygen == maxOxygen && health < maxHealth)
        {
            health = Mathf.Clamp(health + healthGainPerTick * Time.deltaTime, 0, maxHealth);

            Singleton<UIManager>.Instance.UpdateHealth();
        }
    }

    /// <summary>
    /// Called by CrabAI attacks. It clamps health, refreshes the UI and applies the same death
    /// handling as running out of oxygen.
    /// </summary>
    public void TakeDamage(float damage)
    {
        health = Mathf.Clamp(health - damage, 0, maxHealth);

        Singleton<UIManager>.Instance.UpdateHealth();

        Debug.Log($"Taking Damage. New health: {health}");
        if (health <= 0)
        {

            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;
            SceneManager.LoadScene("Death");
        }
    }

    public void AddJunk()
    {
        junk += 1;
        Singleton<UIManager>.Instance.UpdateJunkText();
    }

    /// <summary>
    /// Each upgrade adds an amount computed from the base value and the upgrade's percentage, not
    /// from the current value, so every purchase of the same upgrade adds the same step. No check
    /// of the junk balance happens here.
    /// </summary>
    public void OnPurchaseUpgrade(PlayerUpgrade playerUpgrade)
    {
        switch (playerUpgrade.upgradeType)
        {
            case PlayerUpgrade.UpgradeType.HealthMax:
                maxHealth += Utils.GetPercentageOf(baseMaxHealth, playerUpgrade.percentageValue);
                break;
            case PlayerUpgrade.UpgradeType.HealthRegen:
                healthGainPerTick += Utils.GetPercentageOf(baseHealthGainPerTick, playerUpgrade.percentageValue);
                break;
            case PlayerUpgrade.UpgradeType.Ammo:
                // The ammo percentage is truncated to an int before use.
                weaponController.ammoMax += Utils.GetPercentageOf(weaponController.baseAmmoMax, (int)playerUpgrade.percentageValue);
                break;
            case PlayerUpgrade.UpgradeType.OxygenRegen:
                oxygenGainPerTick += Utils.GetPercentageOf(baseOxygenGainPerTick, playerUpgrade.percentageValue);
                break;
            case PlayerUpgrade.UpgradeType.OxygenMax:
                maxOxygen += Utils.GetPercentageOf(baseMaxOxygen, playerUpgrade.percentageValue);
                break;
            case PlayerUpgrade.UpgradeType.WeaponDamage:
                weaponController.damage += Utils.GetPercentageOf(weaponController.baseDamage, playerUpgrade.percentageValue);
                break;
            default:
                break;
        }

        // The price grows with each purchase because the multiplier is stored on the upgrade asset
        // and incremented afterwards. With cost 5 and purchaseMultiplier 1, the first purchase
        // costs 5, the next 10, then 15.
        junk -= playerUpgrade.cost * playerUpgrade.purchaseMultiplier;
        playerUpgrade.purchaseMultiplier++;

        Singleton<UIManager>.Instance.UpdateJunkText();
    }
}
