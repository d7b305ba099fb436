/*
 * Moves the object downward each frame until it collides with something tagged Ground, then stops
 * moving and spawns the zone prefab at its position.
 */
using UnityEngine;

public class SendToGround : MonoBehaviour
{
    private bool atGround;
    public float speed;
    public GameObject poluteZone;

    void Start()
    {
        atGround = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Translate uses local space by default, so the object falls along its own down axis.
        if(!atGround)
            transform.Translate(0,-speed*Time.deltaTime,0);
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Ground")
        {
            atGround = true;
            deployZone();            
        }
    }

    void deployZone()
    {
        Instantiate(poluteZone,transform.position,Quaternion.identity);
    }
}
