// Stand-in for the iTween animation library: RotateTo turns the object over its time (after its delay),
// then sends `oncomplete` with `oncompleteparams` to `oncompletetarget`.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInBack }

    private Hashtable args;
    private float elapsed;

    public static Hashtable Hash(params object[] pairs)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i]] = pairs[i + 1];
        return table;
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>().args = args;
    }

    private float Get(string key) { return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : 0; }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < Get("delay") + Get("time")) return;
        Vector3 angles = transform.localRotation.eulerAngles;
        // The rotation jumps in one step once delay plus time have passed, where iTween turns
        // gradually; easetype is ignored.
        transform.localRotation = Quaternion.Euler(new Vector3(args.ContainsKey("x") ? Get("x") : angles.x, args.ContainsKey("y") ? Get("y") : angles.y, angles.z));
        Destroy(this);
        if (args["oncompletetarget"] is GameObject target) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
    }
}
