/*
 * Shows player stats and the upgrade store, reading values from PlayerController.Instance into
 * labelled text. Other scripts must call the Update methods after changing a value, since nothing
 * here refreshes them each frame. Toggle swaps the store panel with its open prompt and switches
 * the cursor mode.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIManager : Singleton<UIManager>
{
    [SerializeField]
    private GameObject upgradeParent;
    [SerializeField]
    private GameObject openStoreUIPrompt;
    [SerializeField]
    private TextMeshProUGUI openStoreUIPromptText;
    [SerializeField]
    private List<PlayerUpgradeSlot> upgradeSlots = new List<PlayerUpgradeSlot>();

    [SerializeField]
    private TextMeshProUGUI junkText;
    [SerializeField]
    private TextMeshProUGUI healthText;
    [SerializeField]
    private TextMeshProUGUI ammoText;
    [SerializeField]
    private TextMeshProUGUI oxygenText;

    public KeyCode openStoreKey;

    public bool isShown;
    public bool canToggleStore;

    [SerializeField]
    private Color unavailableColour;

    private new void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < upgradeSlots.Count; i++)
        {
            upgradeSlots[i].Setup();
        }

        openStoreUIPromptText.text = "Open Store (" + openStoreKey.ToString() + ")";

        // Oxygen is not written here, so its label keeps its scene text until UpdateOxygen is
        // first called.
        UpdateJunkText();
        UpdateHealth();
        UpdateAmmo();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(openStoreKey) && canToggleStore)
        {
            Toggle();
        }
    }

    public void UpdateJunkText()
    {
        junkText.text = $"Junk:{PlayerController.Instance.junk}";
    }

    public void UpdateHealth()
    {
        healthText.text = $"Health:{(int)PlayerController.Instance.health}";
    }

    public void UpdateAmmo()
    {
        ammoText.text = $"Ammo:{PlayerController.Instance.weaponController.ammoCount}";
    }

    public void UpdateOxygen()
    {
        oxygenText.text = $"Oxygen:{(int)PlayerController.Instance.oxygen}";
    }

    public void Toggle()
    {
        isShown = !isShown;

        // While the store is shown, the cursor is freed for clicking slots.
        Cursor.lockState = isShown ? CursorLockMode.Confined : CursorLockMode.Locked;
        Cursor.visible = isShown;

        // Affordability is rechecked only on opening, so junk changes while the store is open
        // don't recolour slots unless SetPurchasablesState is called again.
        if (isShown)
        {
            for (int i = 0; i < upgradeSlots.Count; i++)
            {
                SetPurchasablesState();
            }
        }

        upgradeParent.SetActive(isShown);
        SetOpenStoreUIPromptActive(!isShown);
    }

    public void SetPurchasablesState()
    {
        for (int i = 0; i < upgradeSlots.Count; i++)
        {
            // Price is cost times purchaseMultiplier; e.g. cost 10 with multiplier 2 is 20, so
            // with 15 junk the slot turns unavailableColour and its button is disabled, while at
            // exactly 20 junk it is white and clickable.
            upgradeSlots[i].image.color = upgradeSlots[i].data.cost * upgradeSlots[i].data.purchaseMultiplier > PlayerController.Instance.junk ? unavailableColour : Color.white;
            upgradeSlots[i].button.enabled = upgradeSlots[i].data.cost * upgradeSlots[i].data.purchaseMultiplier <= PlayerController.Instance.junk;
        }
    }

    public void SetOpenStoreUIPromptActive(bool active)
    {
        if (openStoreUIPrompt.activeSelf != active)
        {
            openStoreUIPrompt.SetActive(active);
        }
    }
}
