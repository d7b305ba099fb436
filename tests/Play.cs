using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The stand-in, like Unity, is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as a player would, through the scenes that the example builds.
static class Play
{
    public static void Load(string scene)
    {
        Scenes.Register();
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y" })
        {
            Engine.SetAxis(axis, 0);
        }
        Engine.Load(scene);
        Engine.Frame();
    }

    public static GameObject[] All(string name) => Engine.Objects.Where(o => o.name == name).ToArray();

    public static GameObject Find(string name) => All(name).Single();

    public static GameObject Child(GameObject parent, string name) => Engine.Objects.Single(o => o.name == name && o.transform.parent == parent.transform);

    public static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    public static PlayerController Player => PlayerController.Instance;

    public static void Press(KeyCode key)
    {
        Engine.Press(key);
        Engine.Frame();
    }

    public static void Click(string name) => Find(name).GetComponent<Button>().onClick.Invoke();

    // Runs frames until done holds; returns the seconds that took.
    public static float Until(Func<bool> done, float seconds)
    {
        for (int frame = 0; frame * Engine.FrameTime <= seconds; frame++)
        {
            if (done())
            {
                return frame * Engine.FrameTime;
            }
            Engine.Frame();
        }
        throw new Xunit.Sdk.XunitException($"not done within {seconds} s");
    }

    // Reads a field, private ones too, or sets it when a value is given.
    public static object Field(object target, string name, object value = null)
    {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (value != null)
        {
            field.SetValue(target, value);
        }
        return field.GetValue(target);
    }

    public static void StopCrabSpawns() => Field(CrabManager.Instance, "timer", 1e6f);

    // A clone of a prefab, placed as the program places it.
    public static T Spawn<T>(T prefab, Vector3 position) where T : UnityEngine.Object => UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);

    // A crab as CrabManager makes one, held in place.
    public static CrabAI PlaceCrab(Vector3 position)
    {
        CrabAI crab = Spawn(CrabManager.Instance.crabAPrefab, position);
        crab.StartPathfinding();
        crab.GetComponent<NavMeshAgent>().isStopped = true;
        CrabManager.Instance.RegisterCrab(crab);
        return crab;
    }

    public static GameObject GeneratorPrefab => All("Spawn")[0].GetComponent<spawnGenerators>().generator;
}
