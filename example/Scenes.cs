using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// Builds the game's scenes as Unity would load them from its scene files, with their inspector values.
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Death", BuildMenu);
        Engine.AddScene("MainGame", BuildMainGame);
    }

    // Sets serialized fields, private ones too, as Unity's loader does.
    static T Set<T>(T target, params (string name, object value)[] fields)
    {
        foreach ((string name, object value) in fields)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
        return target;
    }

    static GameObject Make(string name, Transform parent, Vector3 position, float scale = 1, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent);
        o.transform.localPosition = position;
        o.transform.localScale = Vector3.one * scale;
        return o;
    }

    static Collider Box(GameObject o, bool trigger, float size = 1)
    {
        Collider c = o.AddComponent<Collider>();
        c.isTrigger = trigger;
        c.size = Vector3.one * size;
        return c;
    }

    static void BuildMenu()
    {
        GameObject start = new GameObject("Start");
        Button button = start.AddComponent<Button>();
        StartGame startGame = start.AddComponent<StartGame>();
        startGame.click = start.AddComponent<AudioSource>();
        button.onClick.AddListener(startGame.StartGameButton);
    }

    static void BuildMainGame()
    {
        Box(Make("Ground", null, new Vector3(0, -0.5f, 0), 1, "Ground"), false).size = new Vector3(1000, 1, 1000);

        GameObject dome = Make("MainBubbleDome", null, Vector3.zero, 100, "MainBubbleDome");
        Box(dome, true);
        Set(dome.AddComponent<BubbleDome>(), ("parent", dome.transform), ("type", BubbleDome.DomeType.Safe));

        GameObject player = Make("Player", null, new Vector3(0, 1, 0), 1, "Player");
        CharacterController body = player.AddComponent<CharacterController>();
        body.size = new Vector3(1, 2, 1);
        WeaponController weapon = player.AddComponent<WeaponController>();
        PlayerController controller = player.AddComponent<PlayerController>();
        GameObject cam = Make("Main Camera", player.transform, new Vector3(0, 0.5f, 0));
        Camera camera = cam.AddComponent<Camera>();
        GameObject spawnPoint = Make("Spawn Point", cam.transform, Vector3.forward);

        // Prefabs never wake, update or collide under their inactive holder.
        Transform prefabs = Make("Prefabs", null, Vector3.zero).transform;
        prefabs.gameObject.SetActive(false);

        GameObject bubble = Make("Bubble", prefabs, Vector3.zero, 10);
        Box(bubble, true, 0.1f);
        Rigidbody rb = bubble.AddComponent<Rigidbody>();
        WeaponProjectile projectile = bubble.AddComponent<WeaponProjectile>();
        BubbleDome bubbleDome = bubble.AddComponent<BubbleDome>();
        Set(projectile, ("speed", 20f), ("rb", rb), ("bubbleDome", bubbleDome));
        Set(bubbleDome, ("parent", bubble.transform), ("parentScript", projectile), ("consumable", true), ("deathSize", 140f), ("healthLossPerTick", 20f));

        GameObject pollution = Make("Pollution", prefabs, Vector3.zero, 30);
        Box(pollution, true);
        Set(pollution.AddComponent<BubbleDome>(), ("parent", pollution.transform), ("type", BubbleDome.DomeType.Unsafe));

        GameObject generator = Make("Generator", prefabs, Vector3.zero, 4);
        Box(generator, false);
        Set(generator.AddComponent<Generator>(), ("health", 100f), ("speed", 10f), ("poluteZone", pollution));

        CrabAI Crab(string name, float speed)
        {
            GameObject crab = Make(name, prefabs, Vector3.zero, 2);
            Box(crab, false);
            crab.AddComponent<NavMeshAgent>().speed = speed;
            GameObject walk = Make("Walk", crab.transform, Vector3.zero);
            GameObject attack = Make("Attack", crab.transform, Vector3.zero);
            attack.SetActive(false);
            return Set(crab.AddComponent<CrabAI>(), ("walkCrab", walk), ("attackCrab", attack), ("damage", 10f), ("health", 50f), ("maxHealth", 50f));
        }
        CrabAI crabA = Crab("Crab A", 6);
        CrabAI crabB = Crab("Crab B", 4);

        GameObject junk = Make("Junk", prefabs, Vector3.zero);
        Box(junk, true);
        junk.AddComponent<Junk>();

        Set(weapon, ("projectile", projectile), ("spawnPoint", spawnPoint.transform), ("shootKey", KeyCode.Mouse0), ("range", 60f),
            ("damage", 25f), ("baseDamage", 25f), ("ammoCount", 10), ("ammoMax", 10), ("baseAmmoMax", 10), ("reloadTime", 0.5f),
            ("ammoRefilTime", 1f), ("ammoRefilTimer", 1f));
        Set(controller, ("cam", camera), ("rotationalDegreesPerSecond", 90f), ("minVerticalAngle", -60f), ("maxVerticalAngle", 60f),
            ("characterControler", body), ("speed", 10f), ("weaponController", weapon),
            ("baseMaxOxygen", 100f), ("maxOxygen", 100f), ("oxygen", 100f), ("baseOxygenGainPerTick", 20f), ("oxygenGainPerTick", 20f), ("oxygenLossPerTick", 5f),
            ("baseMaxHealth", 100f), ("maxHealth", 100f), ("health", 100f), ("baseHealthGainPerTick", 5f), ("healthGainPerTick", 5f), ("oxygenHealthLossPerTick", 10f));

        spawnGenerators[] spawns = new spawnGenerators[8];
        for (int i = 0; i < spawns.Length; i++)
        {
            Vector3 ring = Quaternion.Euler(0, i * 45, 0) * new Vector3(0, 0, 100);
            spawns[i] = Make("Spawn", null, ring + new Vector3(0, 30, 0)).AddComponent<spawnGenerators>();
            spawns[i].generator = generator;
        }

        Set(new GameObject("GameManager").AddComponent<GameManager>(), ("generatorSpawnLocations", spawns), ("wave", 0), ("waveTime", 60f));
        new GameObject("GeneratorManager").AddComponent<GeneratorManager>().junkPrefab = junk;
        Set(new GameObject("CrabManager").AddComponent<CrabManager>(), ("junkPrefab", junk), ("crabAPrefab", crabA), ("crabBPrefab", crabB),
            ("timer", 0f), ("maxWaitTime", 15f), ("circleMin", 10f), ("circleMax", 20f));
        new GameObject("CursorManager").AddComponent<CursorManager>();
        foreach (Vector3 position in new[] { new Vector3(150, 0, 0), new Vector3(-150, 0, 0), new Vector3(0, 0, 150), new Vector3(0, 0, -150) })
        {
            Make("Wall", null, position).AddComponent<WallRotation>();
        }
        GameObject debris = Make("Debris", null, new Vector3(30, 40, 0), 2);
        Box(debris, false);
        Set(debris.AddComponent<SendToGround>(), ("speed", 10f), ("poluteZone", pollution));

        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();
        TextMeshProUGUI junkText = Text("Junk Text"), healthText = Text("Health Text"), ammoText = Text("Ammo Text"), oxygenText = Text("Oxygen Text");
        TextMeshProUGUI prompt = Text("Open Store Prompt");
        prompt.gameObject.SetActive(false);
        GameObject store = new GameObject("Store");
        store.SetActive(false);
        List<PlayerUpgradeSlot> slots = new List<PlayerUpgradeSlot>();
        foreach (PlayerUpgrade.UpgradeType type in Enum.GetValues<PlayerUpgrade.UpgradeType>())
        {
            GameObject slot = Make(type.ToString(), store.transform, Vector3.zero);
            PlayerUpgrade data = ScriptableObject.CreateInstance<PlayerUpgrade>();
            Set(data, ("upgradeType", type), ("percentageValue", 10f), ("cost", 1), ("purchaseMultiplier", 1), ("sprite", new Sprite()));
            slots.Add(Set(slot.AddComponent<PlayerUpgradeSlot>(), ("image", slot.AddComponent<Image>()), ("button", slot.AddComponent<Button>()), ("data", data)));
        }
        Set(ui, ("openStoreKey", KeyCode.Tab), ("unavailableColour", new Color(0.5f, 0.5f, 0.5f, 1)), ("upgradeParent", store),
            ("openStoreUIPrompt", prompt.gameObject), ("openStoreUIPromptText", prompt), ("upgradeSlots", slots),
            ("junkText", junkText), ("healthText", healthText), ("ammoText", ammoText), ("oxygenText", oxygenText));
    }
}
