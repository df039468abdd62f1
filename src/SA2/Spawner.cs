/*
 * Base spawner that keeps one pre-built object pooled as an inactive child of itself. Subclasses
 * create the object and call PoolInstance, which wires up its MoveController and parks it. Spawn
 * detaches and activates the object at the spawner's pose, and Despawn or OnSpawnedEnd puts it
 * back. Init must run first because it sets the game manager and the cached transform that the
 * other steps use.
 */
using UnityEngine;

namespace SA2
{
    public class Spawner : MonoBehaviour
    {
        /// <summary>
        /// The single pooled instance. It is null until a subclass creates it and becomes null
        /// again after Clear.
        /// </summary>
        protected GameObject spawned;

        protected GameMgr gm;

        protected Transform cachedTransform;
        public Transform CachedTransform { get { return cachedTransform; } }

        protected MoveController spawnedController;
        public MoveController SpawnedController { get { return spawnedController; } }

        protected bool isLocal = true;

        /// <summary>
        /// The instance counts as pooled while it has any parent. Spawn clears the parent, so a
        /// spawned object is not ready again until Despawn reparents it.
        /// </summary>
        protected bool ReadyToSpawn
        {
            get
            {
                if (spawned != null && spawned.transform.parent != null)
                {
                    return true;
                }
                return false;
            }
        }

        public virtual void Init()
        {
            gm = GameMgr.Instance;

            cachedTransform = transform;

            // Snaps the spawner onto the ground once so that spawned objects start there.
            Util.PutOnGround(cachedTransform);
        }

        /// <summary>
        /// Despawn does nothing when no object was created. Unity also calls a method named Reset
        /// in the editor when the component is reset.
        /// </summary>
        public virtual void Reset()
        {
            Despawn();
        }

        protected virtual void Update()
        {
		}

        public virtual void Clear()
        {
            if (spawned != null)
            {
                Destroy(spawned);
                spawned = null;
            }

            spawnedController = null;
        }

        protected virtual void PoolInstance()
        {
            if (spawned != null)
            {
                spawnedController = spawned.GetComponent<MoveController>();
                if (spawnedController != null)
                {
                    // The controller is initialised before the object is parked and deactivated.
                    spawnedController.Init(this);
                }

                spawned.transform.parent = cachedTransform;
                spawned.SetActive(false);
            }
        }

        public virtual GameObject Spawn()
        {
            // Returns null when no controller was found or the instance is already out, so a
            // second Spawn without a Despawn does nothing.
            if (spawnedController == null)
            {
                return null;
            }

            if (ReadyToSpawn == false)
            {
                return null;
            }

            spawnedController.CachedTransform.position = cachedTransform.position;
            spawnedController.CachedTransform.rotation = cachedTransform.rotation;

            // Unparenting marks the instance as in use for ReadyToSpawn.
            spawned.transform.parent = null;
            spawned.SetActive(true);

            spawnedController.OnSpawn(isLocal);

            return spawned;
        }

        protected virtual void Despawn()
        {
            if (spawned == null)
            {
                return;
            }

            if (spawnedController != null)
            {
                spawnedController.OnDespawn();
            }

            spawned.transform.parent = cachedTransform;
            spawned.SetActive(false);
        }

        public virtual void OnSpawnedSummon(MoveController summoner)
        {
        }

        public virtual void OnSpawnedDamage()
        {
        }

        public virtual void OnSpawnedAttack()
        {
        }

        public virtual void OnSpawnedDie()
        {
        }

        public virtual void OnSpawnedEnd()
        {
            Despawn();
        }

        /// <summary>
        /// Switches each valid mesh or skinned mesh renderer to a rim light shader with the given
        /// rim colour and black emission. Reading render.material gives each renderer its own copy
        /// of the material, so shared materials are left unchanged.
        /// </summary>
        protected void SetRimShader(Color color)
        {
            string rimShader = "NorbeTixShaders/StandardRimLightPBR";
            Renderer[] renderers = spawned.GetComponentsInChildren<Renderer>();
            for (int i = 0, max = renderers.Length; i < max; i++)
            {
                Renderer render = renderers[i];
                if (Util.IsValidRenderer(render) == false)
                {
                    continue;
                }
                if (render is MeshRenderer || render is SkinnedMeshRenderer)
                {
                    render.material.EnableKeyword("_EMISSION");
                    render.material.shader = Shader.Find(rimShader);
                    render.material.SetColor("_RimColor", color);
                    render.material.SetColor("_EmissionColor", Color.black);
                    render.material.SetFloat("_RimPower", 1.0f);
                }
            }
        }
    }
}
