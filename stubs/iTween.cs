// Stand-in for the iTween tween library, written from its calls in src/. A tween lives in an
// iTween component on the tweened object and runs in the frame loop while that object is active:
// after its delay it goes from the current value to the target over its time, then sets the exact
// target and sends `oncomplete` with `oncompleteparams` to `oncompletetarget` (by default the
// tweened object). The arguments are read when the call is made; their keys are case-insensitive.
// A new tween of the same kind (scale, rotate, move) on an object replaces the running one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    class Tween
    {
        public string kind, oncomplete;
        public Vector3 from, to, amount;
        public bool add, begun;
        public float time, delay, elapsed;
        public GameObject target;
        public object param;
    }

    readonly Dictionary<string, Tween> running = new Dictionary<string, Tween>();

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", "scale", args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotate", "rotation", args);

    /// <summary>Turns by the amounts under "x", "y" and "z".</summary>
    public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, "rotate", null, args);

    public static void MoveTo(GameObject target, Vector3 position, float time) =>
        Launch(target, "move", "position", new Hashtable { { "position", position }, { "time", time } });

    static void Launch(GameObject target, string kind, string targetKey, Hashtable args)
    {
        Dictionary<string, object> keys = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in args) keys[(string)entry.Key] = entry.Value;
        Tween tween = new Tween { kind = kind, add = targetKey == null };
        tween.time = keys.TryGetValue("time", out object time) ? Convert.ToSingle(time) : 1f;
        tween.delay = keys.TryGetValue("delay", out object delay) ? Convert.ToSingle(delay) : 0f;
        tween.oncomplete = keys.TryGetValue("oncomplete", out object method) ? (string)method : null;
        tween.target = keys.TryGetValue("oncompletetarget", out object receiver) ? (GameObject)receiver : target;
        keys.TryGetValue("oncompleteparams", out tween.param);
        if (tween.add) tween.amount = new Vector3(Amount(keys, "x"), Amount(keys, "y"), Amount(keys, "z"));
        else tween.to = (Vector3)keys[targetKey];
        iTween player = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        player.running[kind] = tween;
    }

    static float Amount(Dictionary<string, object> keys, string axis) =>
        keys.TryGetValue(axis, out object value) ? Convert.ToSingle(value) : 0f;

    void Update()
    {
        foreach (Tween tween in running.Values.ToList())
        {
            if (!running.TryGetValue(tween.kind, out Tween current) || current != tween) continue;
            tween.elapsed += Time.deltaTime;
            if (tween.elapsed < tween.delay) continue;
            if (!tween.begun)
            {
                tween.begun = true;
                tween.from = Read(tween.kind);
                if (tween.add) tween.to = tween.from + tween.amount;
            }
            float done = tween.time > 0 ? (tween.elapsed - tween.delay) / tween.time : 1f;
            Write(tween.kind, done >= 1f ? tween.to : Vector3.Lerp(tween.from, tween.to, done));
            if (done < 1f) continue;
            running.Remove(tween.kind);
            if (tween.oncomplete != null) tween.target.SendMessage(tween.oncomplete, tween.param);
        }
    }

    Vector3 Read(string kind) =>
        kind == "scale" ? transform.localScale : kind == "rotate" ? transform.eulerAngles : transform.position;

    void Write(string kind, Vector3 value)
    {
        if (kind == "scale") transform.localScale = value;
        else if (kind == "rotate") transform.eulerAngles = value;
        else transform.position = value;
    }
}
