/*
 * At Start, casts a ray along the object's local down direction and stores the first collider it
 * hits as belowGO. BallManager uses this to find the block piece under a pickup; if nothing is
 * hit, belowGO keeps its Inspector value.
 */
using UnityEngine;

public class getDownObject : MonoBehaviour
{
    public GameObject belowGO;
    // Start is called before the first frame update

    public void Start()
    {
        
        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hit, Mathf.Infinity))
        {
            
                // The debug ray shows only in the Scene view and marks how far the ray reached.
                Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.down) * hit.distance, Color.yellow);
            belowGO = hit.collider.gameObject;
        }
        else
        {
            
            Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.down) * 1000, Color.white);
        }
    }    
}
