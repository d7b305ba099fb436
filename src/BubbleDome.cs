/*
 * Tracks when the player is inside a bubble dome and lets safe domes be drained away. Trigger
 * enter and exit add or remove the dome from the PlayerController's safe or unsafe list, based on
 * its type, and the counts of those lists decide the player's oxygen behaviour. While the player's
 * oxygen refills, PlayerController calls Consume on one consumable, enlarged safe dome per frame.
 * Consume shrinks the parent and finally starts Pop, which takes the dome off the safe list and
 * destroys the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleDome : MonoBehaviour
{
    [SerializeField] private Transform parent;
    [SerializeField] private WeaponProjectile parentScript;
    [SerializeField] private DomeType type;
    [SerializeField] private float deathSize = 140;
    public Vector3 startSize;

    [SerializeField] private float domeHealth = 100.0f;

    public bool consumable = false;
    public bool hasEnlarged = false;
    private bool markedForDeath = false;

    [SerializeField] private float healthLossPerTick;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            AddDome();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            RemoveDome();
        }
    }

    public void RemoveDome()
    {
        if (type == DomeType.Safe)
        {
            if(Singleton<PlayerController>.Instance.safeBubbleDomes.Contains(this))
            Singleton<PlayerController>.Instance.safeBubbleDomes.Remove(this);
        }
        else
        {
            if (Singleton<PlayerController>.Instance.unsafeBubbleDomes.Contains(this))
            Singleton<PlayerController>.Instance.unsafeBubbleDomes.Remove(this);
        }
        
    }

    public void AddDome()
    {
        if (type == DomeType.Safe)
        {
            Singleton<PlayerController>.Instance.safeBubbleDomes.Add(this);
        }
        else
        {
            Singleton<PlayerController>.Instance.unsafeBubbleDomes.Add(this);
        }
    }

    /// <summary>
    /// Each call lowers domeHealth by healthLossPerTick scaled by frame time and sets the parent
    /// scale from it. With domeHealth at 75 the lerp factor is 0.25, so the scale is 75% of
    /// startSize. Once the x scale is at or below deathSize, Pop is started only once, because
    /// markedForDeath stays set.
    /// </summary>
    public void Consume()
    {
        if (parent.transform.localScale.x > deathSize)
        {
            domeHealth -= healthLossPerTick * Time.deltaTime;
            parent.transform.localScale = Vector3.Lerp(startSize, Vector3.zero, 1.0f - (domeHealth / 100.0f));
        }
        else
        {
            if (!markedForDeath)
            {
                StartCoroutine(Pop());
            }
            
        }
    }

    /// <summary>
    /// Clearing consumable first keeps ConsumeDomes from picking this dome again. The destroy waits
    /// until the end of the frame and happens only if the dome is still in the safe list.
    /// </summary>
    public IEnumerator Pop()
    {
        consumable = false;
        markedForDeath = true;
        yield return new WaitForEndOfFrame();

        if (Singleton<PlayerController>.Instance.safeBubbleDomes.Contains(this))
        {
            Debug.Log("Destroying " + parent.gameObject.name);
            Singleton<PlayerController>.Instance.safeBubbleDomes.Remove(this);
            Destroy(parent.gameObject);
        }
    }


    public enum DomeType
    {
        Safe,
        Unsafe
    }
}
