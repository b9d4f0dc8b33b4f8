/*
 * Stacks the child objects in a vertical line under the object, top down, and redoes it whenever
 * inspector values change, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Cylinder : MonoBehaviour {


    public float firstCirclePos;
    public float distanceBtwCircles;
    public readonly float circlesHeight = 0.6f;

    public void PlaceAllCirclesCorrectly()
    {
        float circleToPlace = firstCirclePos;

        // Starts at 1, so child 0 keeps its place; e.g. firstCirclePos 10 and spacing 2 put
        // children 1, 2 and 3 at world heights 10, 8 and 6.
        for (int i = 1; i < this.transform.childCount; i++)
        {

            this.transform.GetChild(i).position = new Vector3(transform.position.x, circleToPlace, transform.position.z);
            circleToPlace -= distanceBtwCircles;

        }
    }

    private void OnValidate()
    {
        PlaceAllCirclesCorrectly();
    }
}
