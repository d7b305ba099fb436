/*
 * Pins down, one at a time, the rules that the playthrough tests rest on: percentage helpers,
 * upgrade prices and effects, slot availability, refusal of a second singleton, crab bites, weapon
 * refill, where bubbles end, and oxygen and health ticks. Each test loads MainGame and mostly
 * stops crab spawning. It then forces its case by setting fields directly or through Play.Field
 * and advances time with Engine.Run or Until. Private stats are read by name through reflection,
 * so renaming those fields breaks these tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The rules and branches that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void PercentagesOfFloatsAndTruncatedInts()
    {
        // 25 and 10 give 2.5; the int overload turns 7 and 30 into 2.1 and truncates it to 2.
        Assert.Equal(2.5f, Utils.GetPercentageOf(25f, 10f), 4);
        Assert.Equal(2, Utils.GetPercentageOf(7, 30));
    }

    /// <summary>
    /// The order must match UpgradeType's numeric values, HealthMax as 0 through WeaponDamage as 5,
    /// because the upgrade test compares each index with (int)type.
    /// </summary>
    static float[] Stats()
    {
        WeaponController weapon = Player.weaponController;
        return new[] { (float)Field(Player, "maxHealth"), (float)Field(Player, "healthGainPerTick"), weapon.ammoMax,
            (float)Field(Player, "oxygenGainPerTick"), (float)Field(Player, "maxOxygen"), (float)Field(weapon, "damage") };
    }

    /// <summary>
    /// Each expected value is the base plus 10 percent of it: 100 to 110, 5 to 5.5, 10 to 11, 20 to
    /// 22, 100 to 110 and 25 to 27.5.
    /// </summary>
    [Theory]
    [InlineData(PlayerUpgrade.UpgradeType.HealthMax, 110)]
    [InlineData(PlayerUpgrade.UpgradeType.HealthRegen, 5.5)]
    [InlineData(PlayerUpgrade.UpgradeType.Ammo, 11)]
    [InlineData(PlayerUpgrade.UpgradeType.OxygenRegen, 22)]
    [InlineData(PlayerUpgrade.UpgradeType.OxygenMax, 110)]
    [InlineData(PlayerUpgrade.UpgradeType.WeaponDamage, 27.5)]
    public void EachUpgradeRaisesItsOwnStatByAPercentOfTheBase(PlayerUpgrade.UpgradeType type, float expected)
    {
        Load("MainGame");
        Player.junk = 10;
        PlayerUpgrade upgrade = ScriptableObject.CreateInstance<PlayerUpgrade>();
        upgrade.upgradeType = type;
        upgrade.percentageValue = 10;
        // The price is cost × multiplier = 2 × 3 = 6, so junk goes from 10 to 4 and the multiplier
        // then steps up from 3 to 4.
        upgrade.cost = 2;
        upgrade.purchaseMultiplier = 3;
        float[] before = Stats();
        Player.OnPurchaseUpgrade(upgrade);
        float[] after = Stats();
        for (int i = 0; i < after.Length; i++)
        {
            // Only the stat at the upgrade's index may change; every other stat must equal its
            // value from before.
            Assert.Equal(i == (int)type ? expected : before[i], after[i], 3);
        }
        Assert.Equal(4, Player.junk);
        Assert.Equal(4, upgrade.purchaseMultiplier);
    }

    [Fact]
    public void SlotIsAvailableFromExactlyCostTimesMultiplier()
    {
        Load("MainGame");
        PlayerUpgradeSlot slot = Find("Ammo").GetComponent<PlayerUpgradeSlot>();
        slot.data.cost = 10;
        slot.data.purchaseMultiplier = 3;
        // The price is 10 × 3 = 30: 29 junk leaves the slot disabled and grey, while exactly 30
        // enables it, so the boundary is inclusive.
        foreach ((int junk, bool available) in new[] { (29, false), (30, true) })
        {
            Player.junk = junk;
            // Slots are checked again against the junk just set, since it was written straight
            // into the field.
            UIManager.Instance.SetPurchasablesState();
            Assert.Equal(available, slot.button.enabled);
            Assert.Equal(available ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1), slot.image.color);
        }
    }

    [Fact]
    public void SecondSingletonIsRefusedAndAReloadedSceneTakesOver()
    {
        Load("MainGame");
        CursorManager first = CursorManager.Instance;
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        // Error output goes into a StringWriter so the refusal message can be read; finally puts
        // it back even if AddComponent throws.
        Console.SetError(errors);
        try
        {
            new GameObject("Second").AddComponent<CursorManager>();
        }
        finally
        {
            Console.SetError(console);
        }
        Assert.Contains("An instance of CursorManager already exists", errors.ToString());
        // After one frame, the refused component must be gone from Second, and the first instance
        // must remain.
        Engine.Frame();
        Assert.Null(Find("Second").GetComponent<CursorManager>());
        Assert.Same(first, CursorManager.Instance);

        // Reloading the scene hands Instance to the new scene's CursorManager.
        Load("MainGame");
        Assert.NotSame(first, CursorManager.Instance);
        Assert.Same(Find("CursorManager").GetComponent<CursorManager>(), CursorManager.Instance);
    }

    [Fact]
    public void CrabWalksAttacksAndBitesWithACooldown()
    {
        Load("MainGame");
        StopCrabSpawns();
        // Out of the dome health neither regains nor falls for a while.
        Player.transform.position = new Vector3(0, 1, 200);
        CrabAI crab = PlaceCrab(new Vector3(0, 1, 220));
        GameObject walk = Child(crab.gameObject, "Walk"), attack = Child(crab.gameObject, "Attack");

        // At 20 units the crab must switch to attacking within a second, and yet a full second
        // passes with no bite landing.
        Until(() => attack.activeSelf, 1);
        Assert.False(walk.activeSelf);
        Engine.Run(1);
        Assert.Equal(100, Player.health);
        // Moved 40 units off, the crab goes back to walking.
        crab.transform.position = new Vector3(0, 1, 240);
        Until(() => walk.activeSelf, 1);
        Assert.False(attack.activeSelf);
        // At 5 units a bite takes 10 within a second, after which the crab is walking again.
        crab.transform.position = new Vector3(0, 1, 205);
        Until(() => attack.activeSelf, 1);
        Until(() => Player.health == 90, 1);
        Assert.True(walk.activeSelf);
        Assert.False(attack.activeSelf);
        // The next bite lands 3 to 6 s later, which is the cooldown.
        Assert.InRange(Until(() => Player.health == 80, 6), 3, 6);
    }

    [Fact]
    public void EmptyWeaponDoesNotFireAndRefillsOneASecondUpToMax()
    {
        Load("MainGame");
        WeaponController weapon = Player.weaponController;
        weapon.ammoCount = 0;
        Press(KeyCode.Mouse0);
        Assert.Empty(All("Bubble(Clone)"));
        // Refill adds one round a second: the first comes 0.9 to 1.02 s after emptying, the next
        // 0.98 to 1.02 s after that.
        Assert.InRange(Until(() => weapon.ammoCount == 1, 2), 0.9f, 1.02f);
        Assert.InRange(Until(() => weapon.ammoCount == 2, 2), 0.98f, 1.02f);
        weapon.ammoCount = 9;
        // Starting from 9, three seconds only reach the maximum of 10.
        Engine.Run(3);
        Assert.Equal(10, weapon.ammoCount);
        Assert.Equal("Ammo:10", Text("Ammo Text"));
        // AddAmmo can push the count past the maximum to 12, and refilling leaves it there.
        weapon.AddAmmo(2);
        Engine.Run(3);
        Assert.Equal(12, weapon.ammoCount);
    }

    [Fact]
    public void BubbleEndsOnGroundAndSwellsThenGoesAtRange()
    {
        Load("MainGame");
        StopCrabSpawns();
        // Aimed 45 degrees right and 36 up, the bubble reaches its range inside the dome.
        Engine.SetAxis("Mouse X", 1);
        // Turning runs at 90 degrees a second in both directions: 0.5 s gives 45, and 0.4 s gives
        // 36.
        Engine.Run(0.5f);
        Engine.SetAxis("Mouse X", 0);
        Engine.SetAxis("Mouse Y", 1);
        Engine.Run(0.4f);
        Engine.SetAxis("Mouse Y", 0);
        Press(KeyCode.Mouse0);
        GameObject bubble = Find("Bubble(Clone)");
        float largest = 0;
        // The largest scale is tracked frame by frame until the bubble is destroyed, which must
        // happen within 5 s.
        Until(() =>
        {
            largest = Math.Max(largest, bubble.transform.localScale.x);
            return !Engine.Objects.Contains(bubble);
        }, 5);
        Assert.Equal(45, largest, 2);

        // Aimed 36 degrees down, the bubble meets the ground at once.
        Engine.SetAxis("Mouse Y", -1);
        // 0.8 s at 90 degrees a second moves the aim 72 degrees, from 36 up to 36 down.
        Engine.Run(0.8f);
        Engine.SetAxis("Mouse Y", 0);
        Press(KeyCode.Mouse0);
        bubble = Find("Bubble(Clone)");
        Engine.Run(0.1f);
        Assert.DoesNotContain(bubble, Engine.Objects);
    }

    [Fact]
    public void BubbleThatLeftTheDomeIgnoresTriggers()
    {
        Load("MainGame");
        StopCrabSpawns();
        Press(KeyCode.Mouse0);
        GameObject bubble = Find("Bubble(Clone)");
        GameObject generator = Spawn(GeneratorPrefab, new Vector3(0, 2, 80));
        CrabAI crab = PlaceCrab(new Vector3(0, 1, 80));
        // After 4 s the bubble has left the dome and stopped short of z 80, so neither target has
        // been hit.
        Engine.Run(4);
        Assert.True(GeneratorManager.Instance.HasKey(generator.GetInstanceID()));

        // Both targets are moved onto the bubble: their health must stay at 100 and 50, and the
        // bubble must remain.
        generator.transform.position = crab.transform.position = bubble.transform.position;
        Engine.Run(0.5f);
        Assert.Equal(100f, Field(generator.GetComponent<Generator>(), "health"));
        Assert.Equal(50f, Field(crab, "health"));
        Assert.Contains(bubble, Engine.Objects);
    }

    [Fact]
    public void EnlargedBubbleDomeShrinksWhileGivingOxygenThenPops()
    {
        Load("MainGame");
        StopCrabSpawns();
        Press(KeyCode.Mouse0);
        GameObject bubble = Find("Bubble(Clone)");
        Engine.Run(4);
        Player.transform.position = bubble.transform.position;
        Player.oxygen = 10;
        Engine.Run(0.5f);
        // Its scale starts at 210 once enlarged; while the player is inside, it must be shrinking
        // and oxygen must climb from 10.
        Assert.InRange(bubble.transform.localScale.x, 141, 209);
        Assert.True(Player.oxygen > 10);
        Until(() => !Engine.Objects.Contains(bubble), 2);
        // Popping also takes the dome out of the player's safeBubbleDomes list.
        Assert.Empty(Player.safeBubbleDomes);
    }

    [Fact]
    public void OxygenHoldsInSafeAndPollutedZoneAndFullOxygenRegainsHealth()
    {
        Load("MainGame");
        StopCrabSpawns();
        Player.TakeDamage(30);
        Player.oxygen = 50;
        // Health is now 70 and oxygen 50; the pollution zone is placed on the player, inside the
        // dome.
        GameObject zone = Spawn(GeneratorPrefab.GetComponent<Generator>().poluteZone, Player.transform.position);
        Engine.Run(1);
        // Inside the zone, oxygen neither rises nor falls.
        Assert.Equal(50, Player.oxygen);
        zone.transform.position = new Vector3(0, 1, 500);
        // Out of the zone, oxygen refills to 100 within 3 s, and health has not risen by the time
        // oxygen is full.
        Until(() => Player.oxygen == 100, 3);
        Assert.Equal(70, Player.health, 0);
        Engine.Run(1);
        // With oxygen full, health then regains 5 a second: 70 becomes 75.
        Assert.Equal(75, Player.health, 0);

        // A bite that takes the rest ends the game.
        Player.TakeDamage(1000);
        // One frame after fatal damage, the Death scene is active.
        Engine.Frame();
        Assert.Equal("Death", Engine.ActiveScene);
    }
}
