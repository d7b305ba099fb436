/*
 * A generator that drops straight down until it hits an object tagged Ground. It then stops,
 * spawns its pollution zone and registers with GeneratorManager, which lets CrabManager spawn
 * crabs around it. At zero health it leaves junk, unregisters and is destroyed.
 */
using UnityEngine;
using UnityEngine.AI;

public class Generator : MonoBehaviour
{
    [SerializeField] private float health;
    private bool atGround = false;
    public float speed;

    public GameObject poluteZone;

    // Start is called before the first frame update
    void Start()
    {
        atGround = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (atGround == false)
        {
            transform.Translate(0, -speed * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// Once the generator has landed, the editor gizmos show the crab spawn ring between circleMin
    /// and circleMax.
    /// </summary>
    private void OnDrawGizmos()
    {
        if(atGround)
        {
            Utils.DrawGizmoDisk(transform, Singleton<CrabManager>.Instance.circleMax, new Color(0,255,83, 1));
            Utils.DrawGizmoDisk(transform, Singleton<CrabManager>.Instance.circleMin, new Color(255, 255, 255, 1));
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            atGround = true;
            deployZone();

            Singleton<GeneratorManager>.Instance.RegisterGenerator(this);
        }
    }

    void deployZone()
    {
        Instantiate(poluteZone, transform.position, Quaternion.identity);
    }

    public void TakeDamage(float damage)
    {
        // Health is clamped to 0–100, and the early return keeps the death steps from running
        // twice.
        if (health == 0) { return; }
        health = Mathf.Clamp(health - damage, 0, 100);

        if (health == 0)
        {
            // Spawn junk
            GameObject junk = Instantiate(Singleton<GeneratorManager>.Instance.junkPrefab);

            // Set junk position
            junk.transform.position = transform.position;
            junk.transform.rotation = transform.rotation;

            Singleton<GeneratorManager>.Instance.UnregisterGenerator(this);
            Debug.Log("Destroying " + gameObject.name);
            Destroy(gameObject);
            

        }
    }

}
