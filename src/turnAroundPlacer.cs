/*
 * Orbits the object around the world origin about world up at 20 degrees per second, in the editor
 * too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class turnAroundPlacer : MonoBehaviour {

    public int dummmies;

    void Start()
    {

    }

    void Update()
    {

        transform.RotateAround(Vector3.zero, Vector3.up, 20 * Time.deltaTime);

    }



}
