/*
 * Spawns crabs on a timer around landed generators and keeps a registry of live crabs, keyed by
 * GameObject instance ID. Whenever the countdown drops below zero while GeneratorManager has a
 * generator, one of two prefabs is placed around a random generator. The crab then starts
 * pathfinding, is registered, and the timer resets to maxWaitTime. CrabAI removes itself from the
 * registry on death.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrabManager : Singleton<CrabManager>
{
    public GameObject junkPrefab;
    Dictionary<int, CrabAI> crabs = new Dictionary<int, CrabAI>();
    public CrabAI crabAPrefab;
    public CrabAI crabBPrefab;

    [SerializeField] private float timer;
    [SerializeField] private float maxWaitTime = 15;

    public float circleMin;
    public float circleMax;

    public bool CrabsExist => crabs.Keys.Count > 0;

    private void Awake()
    {
        // Singleton's Awake is not virtual, so this hiding Awake must call it explicitly to set
        // Instance.
        base.Awake();
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if (timer < 0 && Singleton<GeneratorManager>.Instance.GeneratorExists)
        {
            CrabAI crab;

            if (Random.Range(0, 2) == 0)
                crab = Instantiate(crabAPrefab);
            else
                crab = Instantiate(crabBPrefab);

            // Setup transform
            crab.transform.position = Singleton<GeneratorManager>.Instance.GetRandomGeneratorPosition();
            // The random yaw picks a direction, and the move along the new forward by a distance
            // between circleMin and circleMax places the crab on that ring around the generator.
            crab.transform.Rotate(Vector3.up, Random.Range(0f, 360f));

            // Move from random spawn pos in local space
            crab.transform.position = crab.transform.position + crab.transform.forward * Random.Range(circleMin, circleMax);
            
            // Activate pathfinding
            crab.StartPathfinding();

            // Reset timer
            timer = maxWaitTime;

            // Add crab to list of crabs
            RegisterCrab(crab);
        }
    }

    public bool GeneratorExists => crabs.Keys.Count > 0;
    public void RegisterCrab(CrabAI crab)
    {
        // Dictionary.Add throws if the same crab is registered twice.
        crabs.Add(crab.gameObject.GetInstanceID(), crab);
    }
    public void UnregisterCrab(CrabAI crab)
    {
        crabs.Remove(crab.gameObject.GetInstanceID());
    }
    public CrabAI GetCrab(int crabID)
    {
        crabs.ContainsKey(crabID);

        CrabAI go;
        // Returns null when the ID is not registered.
        crabs.TryGetValue(crabID, out go);

        return go;
    }
    public bool HasKey(int crabID)
    {
        return crabs.ContainsKey(crabID);
    }
}
