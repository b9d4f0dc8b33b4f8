/*
 * Moves the object every frame along a random direction that Start picks once, optionally adding
 * gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public bool gravity = false;
	public float speed = 30f;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	Vector3 dir;

	void Start ()
	{
		// All three components are non-negative before normalizing; axis then masks them, and
		// baseDir is added without renormalizing.
		dir = new Vector3 (Random.Range (0f, 360f), Random.Range (0f, 360f), Random.Range (0f, 360f)).normalized;
		dir.Scale (axis);
		dir += baseDir;
	}

	// Update is called once per frame
	void Update ()
	{
		transform.Translate (dir * speed * Time.deltaTime); 
    	if (gravity) transform.Translate (Physics.gravity * Time.deltaTime); 
	}
}
