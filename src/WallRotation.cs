using UnityEngine;

public class WallRotation : MonoBehaviour
{
    Transform tr;
    // Start is called before the first frame update
    void Start()
    {
        tr = GetComponent<Transform>();
        tr.rotation = Quaternion.Euler(tr.eulerAngles.x, Random.Range(0, 359), tr.eulerAngles.z);
    }

}
