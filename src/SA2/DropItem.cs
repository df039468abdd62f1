/*
 * Runs a pooled loot pickup that flies to the local player and hands over its drop data.
 * CreateObject pops a deactivated instance from the static pool or instantiates the lazily loaded
 * prefab. One of the Init overloads must then run, because it sets the items and starts Play.
 * Update waits out the pickup delay, then pulls the item toward a nearby local player with rising
 * speed until it is close enough. PickUp reports the items to GameMgr, may record a treasure key
 * and plays a sound chosen by item grade. End deactivates the object and pushes it back into the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace SA2
{
    public class DropItem : MonoBehaviour
    {
        static GameObject drop_prefab = null;
        /// <summary>
        /// End pushes deactivated instances here and CreateObject pops them for reuse.
        /// </summary>
        static Stack<DropItem> pool = new Stack<DropItem>();

        readonly string pick_sound = "Item_Get";
        readonly string epick_sound = "Item_Get2";

        float delayPickup = 1.0f;
        float accel = 1.2f;
        float minimumDistance = 1.5f;

        float delay = 1f;

        /// <summary>
        /// -1 means no treasure key. End resets it because only one Init overload assigns it, so a
        /// reused instance would otherwise keep the previous key.
        /// </summary>
        int key = -1;

        enum State
        {
            None = 0,
            Play,
            Pull,
            Pick,
        }

        public ParticleSystem idle_particle;
        public ParticleSystem pick_particle;

        GameMgr gm;
        PlayerController localPlayer;

        DropData[] items;

        float speed;
        /// <summary>
        /// Computed once in Awake so Update can compare it with sqrMagnitude and skip a square
        /// root.
        /// </summary>
        float sqrMinimumDistance;
        State state = State.None;

        Transform cachedTransform;

        public static DropItem CreateObject(Vector3 pos)
        {
            if (pool.Count > 0)
            {
                DropItem idle = pool.Pop();
                idle.gameObject.SetActive(true);
                // A pooled instance already got cachedTransform when it was first created.
                idle.cachedTransform.position = pos;

                return idle;
            }

            if (drop_prefab == null)
            {
                drop_prefab = ResourcesMgr.LoadGameObject("Entity/DropItem");
            }

            GameObject go = GameObject.Instantiate<GameObject>(drop_prefab, pos, Quaternion.identity);
            DropItem di = go.GetComponent<DropItem>();
            di.cachedTransform = di.transform;

            return di;
        }

        public static void ClearPool()
        {
            drop_prefab = null;
            // Only drops the references; pooled GameObjects are not destroyed here.
            pool.Clear();
        }

        void Awake()
        {
            sqrMinimumDistance = minimumDistance * minimumDistance;
        }

        public void Init(DropData[] drops_data)
        {
            delayPickup = delay;
            items = drops_data;
            Play();
        }

        public void Init(DropData[] drops_data, int _key)
        {
            // The only overload that sets a treasure key; each overload restarts the pickup delay
            // from delay.
            key = _key;
            delayPickup = delay;
            items = drops_data;
            Play();
        }

        public void Init(DropData drop_data)
        {
            delayPickup = delay;
            items = new DropData[] { drop_data };
            Play();
        }

        void Update()
        {
            switch (state)
            {
                case State.Play:
                    {
                        delayPickup -= Time.deltaTime;
                        if (delayPickup <= 0.0f)
                        {
                            // With no local player the item stays in Play, and the check repeats
                            // every frame once the delay is clamped at zero.
                            if (localPlayer != null)
                            {
                                // With minimumDistance at 1.5, any player closer than 101.5 units
                                // starts the pull.
                                float pullDist = minimumDistance + 100f;
                                float playerDist = Vector3.Distance(cachedTransform.position, localPlayer.CachedTransform.position);
                                if (playerDist < pullDist)
                                {
                                    speed = 0.1f;
                                    state = State.Pull;
                                }
                            }

                            delayPickup = 0.0f;
                        }
                    }
                    break;

                case State.Pull:
                    {
                        Vector3 toPlayer = localPlayer.CachedTransform.position;
                        // Aims half a unit above the player's position.
                        toPlayer.y += 0.5f;

                        Vector3 targetVec = toPlayer - cachedTransform.position;
                        if (targetVec.sqrMagnitude > sqrMinimumDistance)
                        {
                            // The step is speed times frame time along the direction to the
                            // target.
                            Vector3 pullVec = targetVec.normalized * speed * Time.deltaTime;

                            cachedTransform.Translate(pullVec);

                            // Speed grows by accel once per frame, not per second. Starting at
                            // 0.1, it reaches 12.1 after ten frames.
                            speed += accel;
                        }
                        else
                        {
                            // Pickup happens once the item is within 1.5 units, a squared distance
                            // of 2.25.
                            PickUp();
                        }
                    }
                    break;

                case State.Pick:
                    break;
            }
        }

        void Play()
        {
            gm = GameMgr.Instance;
            if (gm != null)
            {
                localPlayer = gm.LocalPlayer;
            }

            state = State.Play;

            if (idle_particle != null)
            {
                idle_particle.Play();
            }
        }

        void PickUp()
        {
            if (key != -1)
            {
                Player.Instance.PlayRecorder.AddTreasure(key);
            }

            state = State.Pick;

            if (idle_particle != null)
            {
                idle_particle.Clear();
                idle_particle.Stop();
            }

            if (pick_particle != null)
            {
                pick_particle.Play();
            }

            gm.OnPlayerPickupItem(items);

            bool HasEpicItem = false;
            int length = items.Length;
            for (int i = 0; i < length; ++i)
            {
                DropData it = items[i];

                SDataItem sdata = SystemDataMgr.Instance.ItemMgr.Find(it.index, false);
                if (sdata != null)
                {
                    // Grade 14 or higher selects the epic sound, and the loop stops at the first
                    // such item. Indexes not found in ItemMgr are ignored.
                    if (sdata.Grade >= 14)
                    {
                        HasEpicItem = true;
                        break;
                    }
                }
            }

            if (HasEpicItem == true)
            {
                AudioController.Play(epick_sound);
            }
            else
            {
                AudioController.Play(pick_sound);
            }

            End();
        }

        void End()
        {
            key = -1;

            gameObject.SetActive(false);

            // The instance is inactive before it re-enters the pool, and CreateObject reactivates
            // it.
            pool.Push(this);
        }
    }
}
