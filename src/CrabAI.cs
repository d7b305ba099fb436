/*
 * Drives a crab enemy that chases the player on the NavMesh, switches between a walking and an
 * attacking model by distance, and damages the player at close range. StartPathfinding starts a
 * loop: UpdateDest waits 0.75 seconds, acts on the remaining distance, re-targets the player and
 * sets updateTarget, which Update turns into the next UpdateDest. At zero health the crab
 * unregisters from CrabManager, leaves junk behind and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

public class CrabAI : MonoBehaviour
{
    [SerializeField] GameObject walkCrab;
    [SerializeField] GameObject attackCrab;
    
    NavMeshAgent nma;
    bool updateTarget;
    
    bool hitPlayer;

    [SerializeField] float damage;
    [SerializeField] float health, maxHealth;
    /// <summary>
    /// Must run before anything else uses the agent, since it caches the NavMeshAgent and starts
    /// the update loop. CrabManager calls it right after spawning.
    /// </summary>
    public void StartPathfinding()
    {
        nma = GetComponent<NavMeshAgent>();

        nma.SetDestination(Singleton<PlayerController>.Instance.transform.position);

        StartCoroutine(UpdateDest());
    }

    void Update()
    {
        if (updateTarget)
        {
            // Reset bool
            updateTarget = false;

            // Update destination
            StartCoroutine(UpdateDest());
        }
        
    }
    
    IEnumerator UpdateDest()
    {
        yield return new WaitForSeconds(0.75f);
        
        // Attack logic
        if (nma.remainingDistance < 30 && !attackCrab.activeInHierarchy && !hitPlayer)
        {
            attackCrab.SetActive(true);
            walkCrab.SetActive(false);
        }
        else if (nma.remainingDistance > 30 && !walkCrab.activeInHierarchy)
        {
            attackCrab.SetActive(false);
            walkCrab.SetActive(true);
        }
        else if(nma.remainingDistance < 8 && !hitPlayer)
        {
            // The branches are exclusive, so damage is dealt only when neither model switch fires.
            // For example, at a remaining distance of 5, with the attack model already shown and
            // no cooldown running, the crab deals damage.
            Singleton<PlayerController>.Instance.TakeDamage(damage);
            StartCoroutine(AttackCoolDown());
        }

        // Update Destination
        nma.SetDestination(Singleton<PlayerController>.Instance.transform.position);

        updateTarget = true;
    }

    /// <summary>
    /// Blocks further attacks for 3 seconds and shows the walking model in the meantime.
    /// </summary>
    IEnumerator AttackCoolDown()
    {
        hitPlayer = true;
        attackCrab.SetActive(false);
        walkCrab.SetActive(true);
        
        yield return new WaitForSeconds(3);

        hitPlayer = false;
    }

    public void TakeDamage(float damage)
    {
        // The guard stops a dead crab from repeating the death steps, and the clamp keeps health
        // between 0 and maxHealth.
        if (health > 0)
        {
            health = Mathf.Clamp(health - damage, 0, maxHealth);

            if(health == 0)
            {
                nma.isStopped = true;

                Singleton<CrabManager>.Instance.UnregisterCrab(this);

                // Spawn junk
                GameObject junk = Instantiate(Singleton<CrabManager>.Instance.junkPrefab);

                // Set junk position
                junk.transform.position = transform.position;
                junk.transform.rotation = transform.rotation;

                Debug.Log("Destroying " + gameObject.name);
                Destroy(gameObject);
            }
        }
        
    }
}
