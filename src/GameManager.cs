/*
 * Runs escalating waves that spawn generators at shuffled spawn points. The first wave starts
 * after 2 seconds. Each later wave waits waveTime, which grows by 10% every wave (60, 66, 72.6
 * seconds), and spawns one more generator than the last, up to the eight spawn indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{

    [SerializeField] spawnGenerators[] generatorSpawnLocations;
    List<int> spawnPointNumber = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7 };
    [SerializeField] int wave;
    [SerializeField] float waveTime = 60;
    /// <summary>
    /// Set true once a wave has spawned; Update then starts NextWave, which clears it at once so
    /// only one wait runs at a time.
    /// </summary>
    bool WaveBuffer;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(startWaves());
        WaveBuffer = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(WaveBuffer == true)
        {
            StartCoroutine(NextWave());
        }
    }

    /// <summary>
    /// A Fisher–Yates shuffle done in place, so each wave uses distinct spawn points.
    /// </summary>
    void Shuffle<T>(List<T> inputList)
    {
        for (int i = 0; i < inputList.Count - 1; i++)
        {
            T temp = inputList[i];
            int rand = UnityEngine.Random.Range(i, inputList.Count);
            inputList[i] = inputList[rand];
            inputList[rand] = temp;
        }
    }

    void waveSpawn(int waveNum)
    {
        Shuffle(spawnPointNumber);

        // Spawns at the first waveNum shuffled indices, capped at the list length. Each index must
        // be valid in generatorSpawnLocations.
        for (int i = 0; i < waveNum && i < spawnPointNumber.Count; i++)
        {
            generatorSpawnLocations[spawnPointNumber[i]].spawnGen();
        }
    }

    IEnumerator startWaves()
    {
        yield return new WaitForSeconds(2);
      
        wave += 1;

        waveSpawn(wave);

        WaveBuffer = true;
    }

    IEnumerator NextWave()
    {
        WaveBuffer = false;

        yield return new WaitForSeconds(waveTime);

        wave += 1;

        waveTime += waveTime * 0.1f;

        waveSpawn(wave);

        WaveBuffer = true;
    }
}
