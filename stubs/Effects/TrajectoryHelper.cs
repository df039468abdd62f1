// Stand-in for the ballistic trajectory helper script: the launch speed and flight time of a throw under Unity's default gravity.
using System;
using UnityEngine;

namespace SA2
{
    public class TrajectoryHelper : MonoBehaviour
    {
        const float Gravity = 9.81f;

        // The velocity that, launched from origin at angle degrees above the horizontal, lands on
        // target: v² = g·d² / (2·cos²θ·(d·tanθ − h)) for the flat distance d and the rise h.
        public Vector3 GetVelocityWithAngleAndTarget(Transform origin, Vector3 target, float angle)
        {
            Vector3 flat = target - origin.position;
            float height = flat.y;
            flat.y = 0f;
            float distance = flat.magnitude;
            float radians = angle * Mathf.Deg2Rad;
            float cos = MathF.Cos(radians);
            float speed = MathF.Sqrt(Gravity * distance * distance / (2f * cos * cos * (distance * MathF.Tan(radians) - height)));
            Vector3 direction = flat.normalized * cos + Vector3.up * MathF.Sin(radians);
            return direction * speed;
        }

        // Seconds until a body launched with velocity at angle degrees comes down to targetY,
        // from y(t) = startY + v·sinθ·t − g·t²/2.
        public float TimeToReachTarget(Vector3 velocity, float angle, float startY, float targetY)
        {
            float up = velocity.magnitude * MathF.Sin(angle * Mathf.Deg2Rad);
            return (up + MathF.Sqrt(up * up + 2f * Gravity * (startY - targetY))) / Gravity;
        }
    }
}
