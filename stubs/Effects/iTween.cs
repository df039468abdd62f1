// Stand-in for iTween: MoveTo slides an object to a world position at a steady pace, then sends it the "oncomplete" message.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;
    private string onComplete;

    // Reads "position", "speed" (units per second; one second for the move without it) and
    // "oncomplete". Every ease is linear here.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.duration = args.ContainsKey("speed") ? Vector3.Distance(tween.from, tween.to) / (float)args["speed"] : 1f;
        tween.onComplete = args["oncomplete"] as string;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
        transform.position = Vector3.Lerp(from, to, t);
        if (t >= 1f)
        {
            Destroy(this);
            if (onComplete != null)
            {
                gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
