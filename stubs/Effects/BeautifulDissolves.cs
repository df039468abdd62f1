// Stand-in for Beautiful Dissolves' Dissolve and DissolveHelper: drive the "_DissolveAmount" of materials along a curve over time.
using System;
using System.Collections;
using UnityEngine;

namespace BeautifulDissolves
{
    public static class DissolveHelper
    {
        public const string DissolveAmount = "_DissolveAmount";

        // Sets the curve's value at each frame's share of time on every material, starting at
        // curveStartPercentage of the way and moving speed times as fast as time passes, then
        // calls onComplete.
        public static IEnumerator CurveDissolve(Material[] mats, AnimationCurve curve, float time, float curveStartPercentage, float speed, Action onComplete)
        {
            float elapsed = curveStartPercentage * time;
            while (elapsed < time)
            {
                SetAmount(mats, curve.Evaluate(elapsed / time));
                yield return null;
                elapsed += Time.deltaTime * speed;
            }
            SetAmount(mats, curve.Evaluate(1f));
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal static void SetAmount(Material[] mats, float amount)
        {
            foreach (Material mat in mats)
            {
                mat.SetFloat(DissolveAmount, amount);
            }
        }
    }

    // Dissolves the materials of the renderer on its game object.
    public class Dissolve : MonoBehaviour
    {
        public void TriggerDissolve(bool destroyOnComplete, bool disableOnComplete, AnimationCurve curve, float startPercent, float time, float speed)
        {
            StopAllCoroutines();
            StartCoroutine(DissolveHelper.CurveDissolve(GetComponent<Renderer>().materials, curve, time, startPercent, speed, delegate ()
            {
                if (destroyOnComplete)
                {
                    Destroy(gameObject);
                }
                else if (disableOnComplete)
                {
                    gameObject.SetActive(false);
                }
            }));
        }

        // Stops a running dissolve and shows the materials whole again.
        public void Reset()
        {
            StopAllCoroutines();
            DissolveHelper.SetAmount(GetComponent<Renderer>().materials, 0f);
        }
    }
}
