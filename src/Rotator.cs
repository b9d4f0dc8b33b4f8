/*
 * Turns the object about world up against horizontal mouse drag while the left button is held.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

    [SerializeField]
    private float rotationSensitivity;

    void Update () {

        if (Input.GetMouseButton(0))
        {
            float yaxis = Input.GetAxis("Mouse X");
            transform.Rotate(-Vector3.up * yaxis * rotationSensitivity * Time.deltaTime, Space.World);
        }
		
	}
}
