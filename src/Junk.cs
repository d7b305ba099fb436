/*
 * A pickup that adds one junk to the player when the player touches it, then destroys itself.
 */
using UnityEngine;

public class Junk : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Singleton<PlayerController>.Instance.AddJunk();
            Debug.Log("Destroying " + gameObject.name);
            Destroy(gameObject);
        }
    }
}
