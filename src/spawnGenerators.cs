/*
 * Spawns one generator prefab at a random horizontal offset whenever the spawn flag is set, and
 * draws the spawn area in the editor.
 */
using UnityEngine;

public class spawnGenerators : MonoBehaviour
{
    public GameObject generator;
    Transform spawnTransform;
    public bool spawn;
    void OnDrawGizmos(){
        Gizmos.color = new Color (255,0,0,0.25f);
        Gizmos.DrawCube(transform.position,new Vector3(30,0.5f,30));
    }
    // Start is called before the first frame update
    void Start()
    {
        spawnTransform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if(spawn){
            // Cleared first so each setting of the flag spawns exactly one generator.
            spawn = false;
            spawnGen();
        }
    }

    public void spawnGen(){
        // Integer Range excludes the maximum, so offsets span -15 to 14, inside the 30-wide gizmo
        // box.
        int x = Random.Range(-15,15);
        int z = Random.Range(-15,15);
        Instantiate(generator,new Vector3(spawnTransform.transform.position.x + x,spawnTransform.transform.position.y,spawnTransform.transform.position.z + z),Quaternion.identity);
    }
}
