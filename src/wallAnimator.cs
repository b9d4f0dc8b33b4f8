/*
 * Swings the object back and forth about world up around its parent's starting position, reversing
 * once its yaw leaves a band of endingAngle either side of the starting yaw.
 */
using UnityEngine;

public class wallAnimator : MonoBehaviour {


    Vector3 EulerAngle;

    Vector3 startingAngle;

    public float endingAngle;

    float aniStart;

    float aniEnd;

    float lastTime;

    int speed = 1;

    Vector3 holderPos = Vector3.zero;

    void Start () {

        startingAngle = transform.localEulerAngles;

        // E.g. a start yaw of 90 and endingAngle 15 give the band 75 to 105.
        aniStart = startingAngle.y - endingAngle;

        aniEnd = startingAngle.y + endingAngle;

        if(transform.parent != null)
        {

            holderPos = transform.parent.transform.position;

        }

        
    }

	void Update () {

        EulerAngle = transform.localEulerAngles;

        // Measured from the starting yaw, so bounds below 0 or above 360 are met too.
        EulerAngle.y = startingAngle.y + Mathf.DeltaAngle(startingAngle.y, EulerAngle.y);

        transform.RotateAround(holderPos, Vector3.up, 20 * Time.deltaTime * speed);

        // The one-second guard stops a second flip while yaw is still past the bound just after
        // reversing.
        if (EulerAngle.y > aniEnd && (Time.timeSinceLevelLoad - lastTime) > 1)
        {

            speed *= -1 ;
            lastTime = Time.timeSinceLevelLoad;

        }

        if (EulerAngle.y < aniStart && (Time.timeSinceLevelLoad - lastTime) > 1)
        {

            lastTime = Time.timeSinceLevelLoad;
            speed *= -1;

        }


    }


}
