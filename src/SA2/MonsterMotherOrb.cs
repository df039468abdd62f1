/*
 * Throws a burst of collectible orbs outward on a physics arc, lets them land and wait, then pulls
 * each one toward a target controller until it is collected. Orbs.Init clones its first child once
 * per requested orb, gives every active Orb child a random horizontal direction and a staggered
 * delay, and keeps them in a shared list. Each Orb then runs its own Set, Idle, Pull and Pick
 * states in Update, and when it reaches the target it reports to OnPickup, which removes it from
 * the list and destroys the whole container once the list is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SA2
{
    public class Orb : MonoBehaviour
    {
        private readonly string pick_sound = "Item_Get";

        /// <summary>
        /// Seconds an orb waits in Idle before it starts pulling; Init overwrites it with the
        /// staggered delay from Orbs.
        /// </summary>
        private float delayPickup = 1f;
        /// <summary>
        /// Added to speed once per frame during Pull, so the pull speeds up by the frame count
        /// rather than by elapsed time.
        /// </summary>
        private float accel = 0.5f;
        /// <summary>
        /// Pickup radius around the aim point, compared squared against the distance to skip a
        /// square root.
        /// </summary>
        private float minimumDistance = 1.5f;

        Orbs parent_orbs;

        MoveController targetController;
        TrajectoryHelper trajectoryHelper;
        Transform cachedTransform;
        
        enum State { None, Set, Idle, Pull, Pick };

        private State state = State.None;
        /// <summary>
        /// Predicted flight time from Play, counted down in Set until the orb is expected to have
        /// landed.
        /// </summary>
        private float delaySet = 0;
        private float speed = 0f;

        /// <summary>
        /// Must run before Update does anything, because state stays None until Play sets it to
        /// Set. Clearing the trails keeps a freshly cloned orb from drawing a streak from where its
        /// template was.
        /// </summary>
        public void Init( Orbs orbs, Vector3 forward, MoveController target, float delay )
        {
            targetController = target;
            parent_orbs = orbs;
            delayPickup = delay;

            cachedTransform = transform;
            cachedTransform.forward = forward;

            TrailRenderer[] trList = GetComponentsInChildren<TrailRenderer>();            
            foreach( var tr in trList)
                tr.Clear();

            Play();
        }

        void Update()
        {
            switch ( state )
            {
                // Once the predicted flight time runs out the Rigidbody is made kinematic, so
                // physics stops moving the orb and Pull can set its position directly. Without a
                // target the timer is reset to zero and the check repeats every frame.
                case State.Set:
                    delaySet -= Time.deltaTime;
                    if ( delaySet <= 0f )
                    {
                        if ( targetController != null )
                        {
                            Rigidbody body = GetComponent< Rigidbody >();
                            if ( body != null )
                                body.isKinematic = true;

                            state = State.Idle;
                        }
                        delaySet = 0f;
                    }
                    break;

                // The per-orb delay makes the orbs leave one after another: the orb with index 3
                // waits 0.3 s after landing.
                case State.Idle:
                    delayPickup -= Time.deltaTime;
                    if ( delayPickup <= 0f )
                    {
                        if ( targetController != null )
                        {
                            speed = 0.1f;
                            state = State.Pull;
                        }
                        delayPickup = 0f;
                    }
                    break;

                // Aims 0.5 units above the target's pivot and steps along the normalized direction
                // by speed times deltaTime. Speed starts at 0.1 and grows by 0.5 per frame, so
                // after 10 frames it is 5.1 units per second.
                case State.Pull:
                    Vector3 target = targetController.CachedTransform.position;
                    target.y += 0.5f;

                    Vector3 direction = target - cachedTransform.position;
                    if ( direction.sqrMagnitude > ( minimumDistance * minimumDistance ) )
                    {
                        Vector3 offset = direction.normalized * speed * Time.deltaTime;
                        cachedTransform.position += offset;
                        speed += accel;
                    }
                    else
                    {
                        PickUp();
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a TrajectoryHelper and a Rigidbody at runtime and launches the orb toward a ground
        /// point 2 to 4 units ahead along its forward. The Euler rotation of 360 minus 15 degrees
        /// pitches the forward axis up by the same angle that is passed to the velocity
        /// calculation.
        /// </summary>
        void Play()
        {
            trajectoryHelper = gameObject.AddComponent< TrajectoryHelper >();
            if ( trajectoryHelper != null ) {
                Vector3 target;
                Util.GetGroundContact( cachedTransform.position + cachedTransform.forward * UnityEngine.Random.Range( 2f, 4f ), out target );
                target.y += 0.3f;

                float angle = 15f;
                cachedTransform.rotation *= Quaternion.Euler( new Vector3( 360f - angle, 0f, 0f ) );
                Vector3 velocity = trajectoryHelper.GetVelocityWithAngleAndTarget( cachedTransform, target, angle );

                Rigidbody body = gameObject.AddComponent<Rigidbody>();
                if ( body != null ) {
                    body.mass = 1f;
                    body.isKinematic = false;
                    body.interpolation = RigidbodyInterpolation.None;                    
                    GetComponent<Rigidbody>().velocity = velocity;
                }

                // Flight time between the launch height and the target height sets how long the
                // orb stays in Set.
                delaySet = trajectoryHelper.TimeToReachTarget( velocity, angle, cachedTransform.position.y, target.y );                
            }
            // Set is entered even if no helper was added; delaySet is then zero, so the next frame
            // moves straight on to Idle.
            state = State.Set;
        }

        /// <summary>
        /// The parent is told before Destroy, which Unity carries out at the end of the frame, so
        /// OnPickup still receives a live reference.
        /// </summary>
        void PickUp() {
            state = State.Pick;
            parent_orbs.OnPickup( this );
            AudioController.Play( pick_sound );
            Destroy( gameObject );
        }
    }

    /// <summary>
    /// Owns one burst of orbs, creates them from its hidden first child and destroys itself after
    /// the last orb is picked up.
    /// </summary>
    public class Orbs : MonoBehaviour
    {
        private List< Orb > orbs = new List< Orb >();
        protected float amount_per_orb;
        protected MoveController targetController;

        public void Init( MoveController target, int orb_count, float amount )
        {
            targetController = target;

            Transform container = transform;
            // The template child is deactivated so the inactive-excluding GetComponentsInChildren
            // below only finds the active clones.
            Transform child = container.GetChild( 0 );
            if ( child != null ) {
                child.gameObject.SetActive( false );

                for ( int i = 0; i < orb_count; ++i ) {
                    Transform clone = (Transform)Instantiate( child );
                    if ( clone != null ) {
                        clone.gameObject.SetActive( true );
                        clone.parent = container;
                        clone.localPosition = Vector3.zero;
                        clone.localRotation = Quaternion.identity;
                    }
                }
            }

            Vector3 forward = container.forward;
            Orb[] containers = GetComponentsInChildren< Orb >( false );
            for ( int i = 0; i < containers.Length; ++i )
            {
                Orb o = containers[ i ];
                Vector3 f = Quaternion.Euler( 0, UnityEngine.Random.Range( 0, 360 ), 0 ) * forward;
                // The delay grows with the index: 0, 0.1, 0.2 s and so on.
                o.Init( this, f, target, 0.1f * i );
                orbs.Add( o );
            }

            // The total is split evenly: 100 over 4 orbs gives 25 each. This is float division, so
            // an orb_count of zero gives infinity or NaN instead of throwing.
            amount_per_orb = amount / orb_count;
        }

        public virtual void OnPickup( Orb orb )
        {
            orbs.Remove( orb );
            if ( orbs.Count == 0 )
                Destroy( gameObject );
        }
    }
}
