/*
 * Plays each feature of the game end to end. Every test starts with Load, then feeds in axes, key
 * presses and button clicks, advances simulated time with Engine.Run or Until, and checks objects
 * found by name. A timing is pinned by running to just before the expected moment and then just
 * past it, so a test checks when something happens as well as that it happens. Generators and
 * crabs are matched to drop areas by the nearest Spawn measured flat. Tests that need only
 * generators or hand-placed crabs first stop crab spawning.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// One test for each job of the design, played through the scenes.
public class JobTests
{
    /// <summary>
    /// Distance in the x-z plane only, so a generator still in the air or a crab on the ground
    /// compares fairly with a Spawn at another height; (3, 10, 4) and (0, 0, 0) give 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));

    /// <summary>
    /// First throws if the scene has no Spawn; equal distances go to the earlier object in engine
    /// order, since OrderBy keeps ties in order.
    /// </summary>
    static GameObject NearestSpawn(GameObject o) => All("Spawn").OrderBy(s => Flat(s.transform.position, o.transform.position)).First();

    [Fact]
    public void MenuStartPlaysClickThenLoadsGame()
    {
        Load("Menu");
        Click("Start");
        // The click sound must already be playing, in the same call as the click.
        Assert.True(Find("Start").GetComponent<AudioSource>().isPlaying);
        // Running 0.98 s and then 0.04 s brackets the scene change at about one second after the
        // click: still Menu at 0.98 s, MainGame by 1.02 s.
        Engine.Run(0.98f);
        Assert.Equal("Menu", Engine.ActiveScene);
        Engine.Run(0.04f);
        Assert.Equal("MainGame", Engine.ActiveScene);
    }

    [Fact]
    public void EnteringGameLocksCursorAndTurnsWalls()
    {
        // The cursor is freed first, so a lock seen after loading can only come from the game
        // scene.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Load("MainGame");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Vector3[] turns = All("Wall").Select(w => w.transform.eulerAngles).ToArray();
        // Angles come back in 0..360, so x + z can be 0 only when both are 0: walls are turned
        // about the vertical axis alone.
        Assert.All(turns, t => Assert.Equal(0, t.x + t.z, 3));
        // At least one wall must actually be turned, which rules out every wall left at y = 0.
        Assert.Contains(turns, t => t.y > 0.5f);
    }

    [Fact]
    public void WavesDropGrowingNumbersOfGeneratorsAtDistinctAreas()
    {
        Load("MainGame");
        StopCrabSpawns();
        // The first wave must land between 1.9 s and 2.1 s after load.
        Engine.Run(1.9f);
        Assert.Empty(All("Generator(Clone)"));
        Engine.Run(0.2f);
        GameObject first = Find("Generator(Clone)");
        Vector3 offset = first.transform.position - NearestSpawn(first).transform.position;
        // The generator must land inside a 30 by 30 square centred on its area's Spawn.
        Assert.InRange(offset.x, -15, 15);
        Assert.InRange(offset.z, -15, 15);

        // Wave 2 comes 60 s after wave 1, wave 3 66 s after wave 2.
        GameObject[] before = All("Generator(Clone)");
        foreach ((float quiet, int count) in new[] { (59.8f, 2), (65.8f, 3) })
        {
            // Each quiet run ends 0.2 s before the next wave is due, so the count must not have
            // changed yet: time goes from 2.1 to 61.9 and then 62.1 for wave 2, and from 127.9 to
            // 128.1 for wave 3.
            Engine.Run(quiet);
            Assert.Equal(before.Length, All("Generator(Clone)").Length);
            Engine.Run(0.2f);
            GameObject[] wave = All("Generator(Clone)").Except(before).ToArray();
            // Counting distinct nearest Spawns rather than clones proves that each new generator
            // went to a different area; Except compares object references against the last
            // snapshot.
            Assert.Equal(count, wave.Select(NearestSpawn).Distinct().Count());
            before = All("Generator(Clone)");
        }

        // From wave 9 on, every one of the 8 areas gets a generator, and the waves go on.
        Field(Find("GameManager").GetComponent<GameManager>(), "wave", 8);
        // The gaps keep growing by a tenth, 66 × 1.1 = 72.6 and 72.6 × 1.1 = 79.86, even though
        // the counter was moved; each run adds 0.1 s past the due time.
        foreach (float quiet in new[] { 72.6f, 79.86f })
        {
            Engine.Run(quiet + 0.1f);
            Assert.Equal(8, All("Generator(Clone)").Except(before).Select(NearestSpawn).Distinct().Count());
            before = All("Generator(Clone)");
        }
    }

    [Fact]
    public void GeneratorSinksToGroundThenDeploysPollutionAndRegisters()
    {
        Load("MainGame");
        StopCrabSpawns();
        Engine.Run(2.1f);
        GameObject generator = Find("Generator(Clone)");
        float start = generator.transform.position.y;
        // One second after it appears, the generator must be exactly 10 units lower, so it falls
        // at 10 units a second.
        Engine.Run(1);
        Assert.Equal(start - 10, generator.transform.position.y, 2);
        // While it is falling, the generator is not yet registered with the manager.
        Assert.False(GeneratorManager.Instance.GeneratorExists);

        // Until fails the test unless the generator registers within 3 s, which is taken as its
        // landing.
        Until(() => GeneratorManager.Instance.GeneratorExists, 3);
        float landed = generator.transform.position.y;
        // It lands with y between 1.75 and 2 and then must not move.
        Assert.InRange(landed, 1.75f, 2);
        Engine.Run(1);
        Assert.Equal(landed, generator.transform.position.y);
        // The single Debris object comes down lower, between 0.75 and 1.
        Assert.InRange(Find("Debris").transform.position.y, 0.75f, 1);
        foreach (GameObject faller in new[] { generator, Find("Debris") })
        {
            // A pollution clone must sit on each landed object, within 0.01 units.
            Assert.Contains(All("Pollution(Clone)"), p => Vector3.Distance(p.transform.position, faller.transform.position) < 0.01f);
        }
    }

    [Fact]
    public void CrabsAppearNearGeneratorsAndWalkToBiteThePlayer()
    {
        Load("MainGame");
        GameObject[] Crabs() => All("Crab A(Clone)").Concat(All("Crab B(Clone)")).ToArray();
        // Crab spawning is left running here; the first crab must come within 6 s of load.
        Until(() => Crabs().Length == 1, 6);
        GameObject crab = Crabs()[0];
        Assert.InRange(Flat(crab.transform.position, Find("Generator(Clone)").transform.position), 10, 20);
        // Until returns the seconds it waited, so the second crab must appear 15 s, give or take
        // 0.1 s, after the first.
        Assert.InRange(Until(() => Crabs().Length == 2, 16), 14.9f, 15.1f);

        // Load zeroed every axis, so the player stands still and this position holds for the rest
        // of the test.
        Vector3 player = Player.transform.position;
        GameObject walk = Child(crab, "Walk"), attack = Child(crab, "Attack");
        // The crab must switch to attacking within 40 s, less than 30 units from the player, with
        // its walk state off at that moment.
        Until(() => attack.activeSelf, 40);
        Assert.InRange(Vector3.Distance(crab.transform.position, player), 0, 30);
        Assert.False(walk.activeSelf);
        // The walk state coming back ends the attack; by then the crab is within 8 units and a
        // bite has taken at least 10 health.
        Until(() => walk.activeSelf, 10);
        Assert.InRange(Vector3.Distance(crab.transform.position, player), 0, 8);
        Assert.True(Player.health <= 90);
    }

    [Fact]
    public void PlayerMovesTurnsAndLooksWithinClampButNotWithStoreOpen()
    {
        Load("MainGame");
        Transform player = Player.transform;
        Engine.SetAxis("Vertical", 1);
        Engine.Run(1);
        // Full forward input for 1 s moves the player 10 units along z, the way it faces at load.
        Assert.Equal(10, player.position.z, 2);
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Mouse X", 1);
        Engine.Run(0.5f);
        // Turning runs at 90 degrees a second: 0.5 s gives 45.
        Assert.Equal(45, player.eulerAngles.y, 2);
        Engine.SetAxis("Mouse X", 0);
        Engine.SetAxis("Mouse Y", 1);
        Engine.Run(1);
        // One second of looking up at that rate would be 90 degrees, but the pitch stops at 60 up,
        // which the local angle reports as 360 − 60 = 300.
        Assert.Equal(300, Find("Main Camera").transform.localEulerAngles.x, 2);

        // Tab inside the dome opens the store; while it is open, movement and turning input must
        // change nothing.
        Press(KeyCode.Tab);
        Vector3 before = player.position;
        Engine.SetAxis("Vertical", 1);
        Engine.SetAxis("Mouse X", 1);
        Engine.Run(1);
        Assert.Equal(before, player.position);
        Assert.Equal(45, player.eulerAngles.y, 2);
    }

    [Fact]
    public void ShootKeyFiresBubbleFromSpawnPointWhenCooledDown()
    {
        Load("MainGame");
        Press(KeyCode.Mouse0);
        // Press runs one frame, so the shot and the drop in the readout from 10 to 9 both happen
        // within it.
        Assert.Equal("Ammo:9", Text("Ammo Text"));
        Assert.Equal(0, Vector3.Distance(Find("Spawn Point").transform.position, Find("Bubble(Clone)").transform.position), 3);
        // A second press at once is refused; half a second later the weapon fires again.
        Press(KeyCode.Mouse0);
        Assert.Equal("Ammo:9", Text("Ammo Text"));
        Engine.Run(0.5f);
        Press(KeyCode.Mouse0);
        Assert.Equal("Ammo:8", Text("Ammo Text"));
        Assert.Equal(2, All("Bubble(Clone)").Length);
    }

    [Fact]
    public void BubbleLeavingTheDomeSwellsAndStaysAsADome()
    {
        Load("MainGame");
        Press(KeyCode.Mouse0);
        GameObject bubble = Find("Bubble(Clone)");
        // The bubble flies straight ahead along +z and must pass z 50.5, outside the dome, within
        // 3 s.
        Until(() => bubble.transform.position.z > 50.5f, 3);
        Engine.Run(1.5f);
        Vector3 at = bubble.transform.position;
        // 1.5 s later it has swelled to a scale of 210, and from then on it must stay where it is.
        Assert.Equal(210, bubble.transform.localScale.x, 2);
        Engine.Run(3);
        Assert.Contains(bubble, Engine.Objects);
        Assert.Equal(at, bubble.transform.position);
        Assert.True(bubble.GetComponent<BubbleDome>().hasEnlarged);
    }

    [Fact]
    public void ShotGeneratorAndCrabDropJunkThatThePlayerPicksUp()
    {
        Load("MainGame");
        StopCrabSpawns();
        // The generator at z 15 and the crab at z 30 stand straight ahead of the player, on the
        // firing line.
        GameObject generator = Spawn(GeneratorPrefab, new Vector3(0, 2, 15));
        CrabAI crab = PlaceCrab(new Vector3(0, 1, 30));
        Engine.Run(0.5f);
        // The generator is placed at ground height, so it registers under its instance ID within
        // half a second.
        Assert.True(GeneratorManager.Instance.HasKey(generator.GetInstanceID()));

        // Each bubble passes the generator; the first two end at the crab.
        for (int shot = 0; shot < 4; shot++)
        {
            // Shots 2 s apart leave time for cooldown and flight; at a damage of 25, four hits
            // make the generator's 100 and two make the crab's 50.
            Press(KeyCode.Mouse0);
            Engine.Run(2);
        }
        Assert.DoesNotContain(generator, Engine.Objects);
        Assert.DoesNotContain(crab.gameObject, Engine.Objects);
        Assert.False(GeneratorManager.Instance.HasKey(generator.GetInstanceID()));
        Assert.False(CrabManager.Instance.CrabsExist);
        // Each destroyed target leaves one piece of junk.
        Assert.Equal(2, All("Junk(Clone)").Length);

        Engine.SetAxis("Vertical", 1);
        // Walking forward for 3.5 s at 10 units a second covers 35 units, passing both drops at z
        // 15 and z 30, which are picked up on contact.
        Engine.Run(3.5f);
        Assert.Empty(All("Junk(Clone)"));
        Assert.Equal("Junk:2", Text("Junk Text"));
    }

    [Fact]
    public void OutsideTheDomeOxygenThenHealthRunOutAndDeathFreesTheCursor()
    {
        Load("MainGame");
        StopCrabSpawns();
        Engine.SetAxis("Vertical", 1);
        // Six seconds at 10 units a second take the player 60 units out, and oxygen has already
        // begun to fall.
        Engine.Run(6);
        Engine.SetAxis("Vertical", 0);
        Assert.InRange(Player.oxygen, 90, 99);
        Until(() => Player.oxygen == 0, 20);
        Assert.Equal(100, Player.health, 0);
        // Health stays whole until oxygen hits 0, then drops by 10 in the next second.
        Engine.Run(1);
        Assert.Equal(90, Player.health, 0);
        Until(() => Engine.ActiveScene == "Death", 10);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void StoreOpensInTheDomeAndSellsUpgradesForJunk()
    {
        Load("MainGame");
        GameObject prompt = Find("Open Store Prompt"), store = Find("Store");
        Assert.True(prompt.activeSelf);
        Assert.Equal("Open Store (Tab)", Text("Open Store Prompt"));
        Press(KeyCode.Tab);
        Assert.True(store.activeSelf);
        Assert.False(prompt.activeSelf);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(Cursor.visible);
        PlayerUpgradeSlot slot = Find("HealthMax").GetComponent<PlayerUpgradeSlot>();
        // With no junk, the HealthMax slot starts disabled and tinted half grey.
        Assert.False(slot.button.enabled);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), slot.image.color);
        Press(KeyCode.Tab);
        Assert.False(store.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Player.AddJunk();
        Player.AddJunk();
        // Two junk is enough; the purchase leaves Junk:1, so the price was cost 1 × multiplier 1,
        // and with the multiplier now 2 the next price of 2 is out of reach.
        Press(KeyCode.Tab);
        Assert.True(slot.button.enabled);
        Assert.Equal(Color.white, slot.image.color);
        Click("HealthMax");
        // Max health rises by 10 percent of its base of 100.
        Assert.Equal(110f, Field(Player, "maxHealth"));
        Assert.Equal(2, slot.data.purchaseMultiplier);
        Assert.Equal("Junk:1", Text("Junk Text"));
        Assert.False(slot.button.enabled);
        Press(KeyCode.Tab);

        // Out of the dome the prompt goes and Tab does nothing.
        Engine.SetAxis("Vertical", 1);
        // Sixty units out, the prompt hides and Tab no longer opens the store.
        Engine.Run(6);
        Assert.False(prompt.activeSelf);
        Press(KeyCode.Tab);
        Assert.False(store.activeSelf);
    }

    [Fact]
    public void ReadoutsShowJunkWholeHealthAmmoAndOxygen()
    {
        Load("MainGame");
        Assert.Equal(new[] { "Junk:0", "Health:100", "Ammo:10" }, new[] { Text("Junk Text"), Text("Health Text"), Text("Ammo Text") });
        // 100 − 0.5 = 99.5 must read 99, so the health readout drops the fraction rather than
        // rounding.
        Player.TakeDamage(0.5f);
        Assert.Equal("Health:99", Text("Health Text"));
        Engine.SetAxis("Vertical", 1);
        Engine.Run(6);
        // The oxygen readout shows the whole part and must have dropped below 100 after walking
        // out.
        Assert.Equal($"Oxygen:{(int)Player.oxygen}", Text("Oxygen Text"));
        Assert.NotEqual("Oxygen:100", Text("Oxygen Text"));
    }
}
