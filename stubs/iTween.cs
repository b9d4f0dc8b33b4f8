// Stand-in for the iTween tween library (no registry serves it): a small working replacement
// written from its callers and its documented behaviour. A tween is a component on its target that
// moves, turns or scales it a little each frame, so it goes with its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }
    public enum EaseType { linear, spring }

    string property;
    bool local, punch;
    Vector3 amount;
    float time, elapsed;
    LoopType loopType;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (var i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "position", true);
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "position", false);
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, "rotation", true, 360);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotation", false);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", false);

    /// <summary>Shakes the object by the amount and settles back where it was.</summary>
    public static void PunchPosition(GameObject target, Hashtable args) => Launch(target, args, "position", true).punch = true;

    /// <summary>By: the amounts are added (rotations in whole turns). To: the named axes end at the values.</summary>
    static iTween Launch(GameObject target, Hashtable args, string property, bool by, float unit = 1)
    {
        var tween = target.AddComponent<iTween>();
        tween.property = property;
        tween.local = args["islocal"] is true;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
        tween.loopType = args["loopType"] as LoopType? ?? LoopType.none;
        var start = tween.Value;
        for (var i = 0; i < 3; i++)
        {
            if (!args.ContainsKey("xyz"[i].ToString())) continue;
            var value = Convert.ToSingle(args["xyz"[i].ToString()]) * unit;
            tween.amount[i] = by ? value : property == "rotation" ? Mathf.DeltaAngle(start[i], value) : value - start[i];
        }
        return tween;
    }

    Vector3 Value
    {
        get => property == "scale" ? transform.localScale
            : property == "rotation" ? (local ? transform.localEulerAngles : transform.eulerAngles)
            : local ? transform.localPosition : transform.position;
        set
        {
            if (property == "scale") transform.localScale = value;
            else if (property == "rotation" && local) transform.localEulerAngles = value;
            else if (property == "rotation") transform.eulerAngles = value;
            else if (local) transform.localPosition = value;
            else transform.position = value;
        }
    }

    /// <summary>Where the tween stands in 0..1: none stops at 1, loop starts again, pingPong runs back.</summary>
    float Progress
    {
        get
        {
            var t = elapsed / time;
            return loopType == LoopType.loop ? t % 1 : loopType == LoopType.pingPong ? 1 - Math.Abs(t % 2 - 1) : Math.Min(t, 1);
        }
    }

    float Curve(float t) => punch ? MathF.Sin(t * 3 * MathF.PI) * (1 - t) : t;

    void Update()
    {
        var before = Curve(Progress);
        elapsed += Time.deltaTime;
        // Each frame adds only this frame's change, so other movers of the same object keep theirs.
        Value += amount * (Curve(Progress) - before);
        if (loopType == LoopType.none && elapsed >= time) gameObject.components.Remove(this);
    }
}
