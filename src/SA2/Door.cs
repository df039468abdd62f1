/*
 * Keeps a door shut until every Mother keeper linked to it has reported, then opens it. Init
 * caches the collider and links each active keeper through SetDoor, and Reset then applies the
 * configured start state. SetOpen and SetClose depend on that cached collider, so Init must run
 * first. OnOpen and OnClose swap the particle effects and do nothing if the door is already in
 * that state. Once the last outstanding keeper calls OnKeeperEnd, the door opens and records Open
 * as its start state.
 */
using System.Collections.Generic;
using UnityEngine;


namespace SA2
{
    public class Door : MonoBehaviour
    {
        public enum State
        {
            None,
            Open,
            Close,
        }

        Collider cachedCollider;

        public State startState = State.None;
        /// <summary>
        /// Starts as None, so the first OnOpen or OnClose always takes effect, whichever comes
        /// first.
        /// </summary>
        State curState = State.None;

        public Mother[] keepers;
        /// <summary>
        /// Keepers still outstanding in the current closed period; null while the door is open.
        /// </summary>
        List<Mother> curKeepers;
        List<Mother> linkedKeepers = new List<Mother>();

        public ParticleSystem openParticle;
        public ParticleSystem closeParticle;

        public void Init()
        {
            cachedCollider = GetComponent<Collider>();

            linkedKeepers.Clear();
            foreach (Mother m in keepers)
            {
                // Inactive keepers are never linked, so the door does not wait on them.
                if (m.gameObject.GetActive())
                {
                    m.SetDoor(this);
                    linkedKeepers.Add(m);
                }
            }

            gameObject.layer = LayerMask.NameToLayer("door");
        }

        public void Reset()
        {
            // None leaves the collider and the particles untouched.
            switch (startState)
            {
                case State.Open:
                    OnOpen();
                    break;

                case State.Close:
                    OnClose();
                    break;
            }
        }

        void SetOpen()
        {
            cachedCollider.enabled = false;

            if (curKeepers != null)
            {
                curKeepers.Clear();
            }

            curKeepers = null;

            curState = State.Open;
        }

        void SetClose()
        {
            cachedCollider.enabled = true;

            // Without keepers handed this door, curKeepers stays null, so OnKeeperEnd is ignored and only a direct
            // OnOpen opens the door.
            if (linkedKeepers.Count > 0)
            {
                // A copy, so removals in OnKeeperEnd never shrink linkedKeepers and each close
                // starts again from the full set. With 3 linked keepers, two reports leave the
                // door shut and the third opens it.
                curKeepers = new List<Mother>(linkedKeepers);
            }

            curState = State.Close;
        }

        public void OnClose()
        {
            if (curState == State.Close)
            {
                return;
            }

            if (openParticle != null)
            {
                openParticle.Stop();
            }

            if (closeParticle != null)
            {
                closeParticle.Play();
            }

            SetClose();
        }

        public void OnOpen()
        {
            if (curState == State.Open)
            {
                return;
            }

            if (openParticle != null)
            {
                openParticle.Play();
            }

            if (closeParticle != null)
            {
                closeParticle.Stop();
            }

            SetOpen();
        }

        public void OnKeeperEnd(Mother keeper)
        {
            if (curKeepers == null)
            {
                return;
            }

            if (curKeepers.Contains(keeper))
            {
                curKeepers.Remove(keeper);

                if (curKeepers.Count == 0)
                {
                    OnOpen();
                    // A later Reset then keeps the door open instead of applying the old start
                    // state.
                    startState = State.Open;
                }
            }
            else
            {
                // Reached for a keeper reported twice or one never linked to this door.
                Debug.LogError("this mother is not keeper " + keeper.name);
            }
        }
    }
}
