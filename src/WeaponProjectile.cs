/*
 * Moves a projectile straight ahead and resolves what it hits. Start records the launch point,
 * sets the velocity and registers two one-shot handlers: reaching range, or exiting a
 * BubbleDome-tagged trigger, stops the projectile and starts Enlarge. After growing, a projectile
 * that left the dome hands its final size to its BubbleDome, while one that stopped at range
 * destroys itself.
 */
using System.Collections;
using UnityEngine;

public class WeaponProjectile : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private Rigidbody rb;
    [SerializeField]
    internal float damage;
    [SerializeField]
    private Mesh outOfBubbleMesh;
    [SerializeField]
    private Vector3 startPosition;
    public float range;
    private bool didLeaveDome;

    [SerializeField]
    private BubbleDome bubbleDome;

    // MaxDistance Events
    UnityEngine.Events.UnityAction OnMaxDistance;

    // Leave Dome Events
    UnityEngine.Events.UnityAction OnLeaveDome;

    // Start is called before the first frame update
    public virtual void Start()
    {
        startPosition = transform.position;
        rb.velocity = transform.forward * speed;

        bubbleDome.startSize = transform.localScale;

        OnMaxDistance += () =>
        {
            rb.velocity = Vector3.zero;
            StartCoroutine(Enlarge(350, 2f));
            // Clearing the delegate inside the handler makes it fire once, even though FixedUpdate
            // keeps seeing the range exceeded.
            OnMaxDistance = null;
        };

        OnLeaveDome += () =>
        {
            OnLeaveDome = null;
            didLeaveDome = true;
            rb.velocity = Vector3.zero;
            StartCoroutine(Enlarge(2000, 1f));
        };
    }

    void FixedUpdate()
    {
        if (Vector3.Distance(startPosition, transform.position) > range)
        {
            OnMaxDistance?.Invoke();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // After leaving the dome, ground, generators and crabs no longer affect the growing
        // bubble.
        if (didLeaveDome) { return; }

        if (other.gameObject.CompareTag("Ground"))
        {
            Debug.Log($"Destroying {gameObject.name} from {other.gameObject.name}");
            bubbleDome.RemoveDome();
            Destroy(gameObject);
            return;
        }

        // Generator hits deal damage but do not destroy the projectile, so it keeps flying.
        if (GeneratorManager.Instance.HasKey(other.gameObject.GetInstanceID()))
        {
            GeneratorManager.Instance.GetGenerator(other.gameObject.GetInstanceID()).TakeDamage(damage);
            return;
        }

        if (CrabManager.Instance.HasKey(other.gameObject.GetInstanceID()))
        {
            CrabManager.Instance.GetCrab(other.gameObject.GetInstanceID()).TakeDamage(damage);
            Debug.Log($"Destroying {gameObject.name} from {other.gameObject.name}");
            bubbleDome.RemoveDome();
            Destroy(gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Contains("BubbleDome"))
        {
            OnLeaveDome?.Invoke();
        }
    }

    IEnumerator Enlarge(float percentIncrease, float speed)
    {
        float baseSize = transform.lossyScale.x;
        // E.g. base size 1 and 350 percent gives 1 + 0.01 × 350 = 4.5; at speed 2 the lerp reaches
        // it after half a second.
        float targetSize = baseSize + ((baseSize * 0.01f) * percentIncrease);

        float t = 0f;
        // Lerp clamps t at 1, so the scale ends at exactly targetSize and the loop exits.
        while (transform.localScale.x < targetSize)
        {
            transform.localScale = Vector3.Lerp(
                (Vector3.one * baseSize), 
                (Vector3.one * targetSize), 
                t += Time.deltaTime * speed);
            yield return 0;
        }

        if (didLeaveDome)
        {
            bubbleDome.startSize = Vector3.one * targetSize;
            bubbleDome.hasEnlarged = true;
        }
        else
        {
            Debug.Log($"Destroying {gameObject.name}");
            Destroy(gameObject);
        }
    }
}
