// Stand-in for the iTween plug-in: ValueTo (Color), MoveTo (world position) and MoveBy (x/y/z
// offsets), eased linearly. A tween is a component on its object that advances with
// Time.deltaTime after its delay, sends onupdate with the current value each frame and oncomplete
// at the end, then removes itself. Keys are case-insensitive.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    string kind;
    float time, delay, elapsed;
    bool begun;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value");
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "moveto");
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "moveby");

    static void Launch(GameObject target, Hashtable args, string kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.kind = kind;
        tween.time = Convert.ToSingle(Get(args, "time") ?? 1f);
        tween.delay = Convert.ToSingle(Get(args, "delay") ?? 0f);
    }

    static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }

    float Offset(string axis) => Convert.ToSingle(Get(args, axis) ?? 0f);

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!begun)
        {
            begun = true;
            from = transform.position;
            to = kind == "moveto" ? (Vector3)Get(args, "position") : from + new Vector3(Offset("x"), Offset("y"), Offset("z"));
        }
        elapsed += Time.deltaTime;
        float t = time > 0 ? Mathf.Clamp(elapsed / time, 0, 1) : 1;
        object value = kind == "value" ? Color.Lerp((Color)Get(args, "from"), (Color)Get(args, "to"), t) : (object)Vector3.Lerp(from, to, t);
        if (kind != "value") transform.position = (Vector3)value;
        if (Get(args, "onupdate") is string onupdate) SendMessage(onupdate, value, SendMessageOptions.DontRequireReceiver);
        if (t < 1) return;
        if (Get(args, "oncomplete") is string oncomplete) SendMessage(oncomplete, null, SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }
}
