/*
 * Starts looping iTween animations on one assigned object once, in Start, and picks the motion
 * purely from that object's name.
 */
using UnityEngine;

public class Animations : MonoBehaviour
{
    public GameObject animatedGO;
    public string axisName;
    public float axisTo;
    public float time;
    

    // Start is called before the first frame update
    void Start()
    {
        GOAnimations();
    }

    void GOAnimations()
    {
        // Names are matched exactly and case-sensitively, so any other name, or a renamed object,
        // gets no animation at all.
        switch(animatedGO.name)
        {
            case "Diamond":
                // A Diamond gets two tweens at once: a 0.5-unit local bob that reverses every
                // second, plus a slow endless spin of 20 degrees every 30 seconds.
                iTween.MoveBy(animatedGO, iTween.Hash("y", 0.5f, "time", 1f, "loopType", iTween.LoopType.pingPong,"islocal",true, "easeType", iTween.EaseType.linear));
                iTween.RotateBy(animatedGO, iTween.Hash("y", 20f, "easeType", iTween.EaseType.linear, "time", 30f, "loopType", iTween.LoopType.loop,"islocal",true));
                break;
            case "triangle":
                iTween.RotateBy(animatedGO, iTween.Hash("y", 20f, "easeType", iTween.EaseType.linear, "time", 35f, "loopType", iTween.LoopType.loop));
                break;
            case "Obstacle 2":
                // pingPong plays the tween forward and then back, so the obstacle keeps squashing
                // and regrowing on y, or swinging to 65 degrees on z and back.
                iTween.ScaleTo(animatedGO, iTween.Hash("y", 0.1f, "easeType", iTween.EaseType.linear, "time", 2f, "loopType", iTween.LoopType.pingPong));
                break;
            case "Obstacle 3":
                iTween.RotateTo(animatedGO, iTween.Hash("z", 65f, "easeType", iTween.EaseType.linear, "time", 2f, "loopType", iTween.LoopType.pingPong));
                break;

        }
    }
}
