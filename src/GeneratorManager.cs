/*
 * Registry of landed generators, keyed by GameObject instance ID. It tells whether any generators
 * exist and picks spawn positions for crabs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GeneratorManager : Singleton<GeneratorManager>
{
    Dictionary<int, Generator> generators = new Dictionary<int, Generator>();
    public Transform mainGenerator;
    public GameObject junkPrefab;

    public bool GeneratorExists => generators.Keys.Count > 0;
    public void RegisterGenerator(Generator generator)
    {
        generators.Add(generator.gameObject.GetInstanceID(), generator);
    }
    public void UnregisterGenerator(Generator generator)
    {
        generators.Remove(generator.gameObject.GetInstanceID());
    }
    public Generator GetGenerator(int genID)
    {
        generators.ContainsKey(genID);

        Generator go;
        // Leaves the result null when the ID is missing.
        generators.TryGetValue(genID, out go);

        return go;
    }
    public bool HasKey(int genID)
    {
        return generators.ContainsKey(genID);
    }

    /// <summary>
    /// Picks a key uniformly, since the integer Random.Range excludes its maximum. It needs at
    /// least one generator, which CrabManager checks through GeneratorExists first.
    /// </summary>
    public Vector3 GetRandomGeneratorPosition()
    {
        return generators[ generators.Keys.ElementAt(UnityEngine.Random.Range(0, generators.Keys.Count)) ].transform.position;
    }
}
