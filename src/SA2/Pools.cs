/*
 * Wraps PoolManager in static helpers that send each GameObject, by its tag, to one of three spawn
 * pools: "Monster", "Particle", or the etc pool for any other tag. Initialize must run first. It
 * creates the pools and a disabled helper camera for AssetGPULoader. AddToPool then registers
 * prefabs with preload counts for each kind, and Warmup spawns one of each registered prefab and
 * returns it after two seconds. Acquire and Release spawn and return instances and send OnAcquire
 * and OnRelease messages. When usePool is false, Acquire instantiates and Release destroys
 * instead, and Clear destroys every pool and the loader object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

namespace SA2
{
    public class Pools
    {
        // 몬스터 풀, 스킬의 프리팹, 폭발, 벽 파괴등에 사용될 fx 파편 프리팹 풀, idle 등에 사용될 etc 풀 
        private static bool usePool = true; // 에디터 테스트시 사용
        /// <summary>
        /// Each pool field stays null until Initialize runs, and GetSpawnPool logs an error when
        /// the selected one is null.
        /// </summary>
        private static SpawnPool monsterPool = null;
        private static SpawnPool particlePool = null;
        private static SpawnPool etcPool = null;
        /// <summary>
        /// These are the default preload counts for each kind used by AddToPool, and boss monsters
        /// override the monster count with 2.
        /// </summary>
        private static int preloadMonsterAmount = 5;
        private static int preloadParticleAmount = 5;
        private static int preloadEtcAmount = 5;
        /// <summary>
        /// Initialize creates this once on its own GameObject, and Clear destroys it.
        /// </summary>
        private static AssetGPULoader assetGPULoader = null;

        /// <summary>
        /// 풀에서 사용할 창고 만들기 
        /// </summary>
        public static void Initialize()
        {
            if (!usePool)
                return;

            // The pools are marked dontDestroyOnLoad so they survive scene loads.
            monsterPool = PoolManager.Pools.Create("Monster");
            monsterPool.dontDestroyOnLoad = true;

            particlePool = PoolManager.Pools.Create("Particle");
            particlePool.dontDestroyOnLoad = true;

            etcPool = PoolManager.Pools.Create("etc");
            etcPool.dontDestroyOnLoad = true;


            // The loader gets a dedicated camera with MSAA, HDR and dynamic resolution turned off
            // and the camera itself disabled, and Init receives that camera.
            if (assetGPULoader == null)
            {
                GameObject camObj = new GameObject("AssetGPULoader");
                if (camObj != null)
                {
                    Camera cam = camObj.AddComponent<Camera>();
                    cam.allowMSAA = false;
                    cam.allowHDR = false;
                    cam.allowDynamicResolution = false;
                    cam.enabled = false;

                    assetGPULoader = camObj.AddComponent<AssetGPULoader>();
                    assetGPULoader.Init(cam);
                }
            }
        }

        /// <summary>
        /// 일부 에셋 초기 로딩
        /// </summary>
        public static IEnumerator Warmup()
        {
            if (assetGPULoader == null)
                yield return null;

            // Warmup instances are placed far from the scene origin.
            Vector3 pos = new Vector3(10000f, 10000f, 10000f);
            Quaternion rot = Quaternion.identity;
            List<GameObject> instances = new List<GameObject>();

            if (monsterPool != null)
            {
                foreach (var v in monsterPool.prefabPools.Values)
                {
                    // Acquire activates the instance and sends OnAcquire, so warmup goes through
                    // the same path as a normal spawn.
                    instances.Add( Acquire(v.prefab.gameObject, pos, rot, null) );
                }
            }

            if (particlePool != null)
            {
                foreach (var v in particlePool.prefabPools.Values)
                {
                    instances.Add(Acquire(v.prefab.gameObject, pos, rot, null));
                }
            }

            if (etcPool != null)
            {
                foreach (var v in etcPool.prefabPools.Values)
                {
                    instances.Add(Acquire(v.prefab.gameObject, pos, rot, null));
                }
            }

            // Instances stay spawned for two seconds before all of them are returned through
            // Release.
            yield return new WaitForSeconds(2f);

            foreach(var v in instances)
            {
                Release(v);
            }
        }


        private static SpawnPool GetSpawnPool( GameObject source )
        {
            SpawnPool pool = null;

            if(usePool)
            {
                // The tag decides the pool, so a prefab tagged "Enemy", for example, falls to the
                // default case and goes to the etc pool.
                switch (source.tag)
                {
                    case "Monster": pool = monsterPool; break;
                    case "Particle": pool = particlePool; break;
                    default: pool = etcPool; break;
                }

                if (pool == null)
                    Debug.LogError("fail to get pool " + source.name);
            }

            return pool;
        }

        public static void AddToPool(GameObject source)
        {
            if (usePool == false)
                return;

            SpawnPool pool = GetSpawnPool(source);

            if (pool != null)
            {
                Transform prefab = source.transform;
                // Only a prefab not yet registered in its pool is set up, so repeated calls with
                // the same source do nothing.
                PrefabPool prefabPool = pool.GetPrefabPool(source);

                if (prefabPool == null)
                {
                    int preloadAmount = 0;

                    switch(source.tag)
                    {
                        case "Monster":
                            {
                                // A monster with a BossController preloads 2, and other monsters
                                // preload preloadMonsterAmount, which is 5.
                                if (source.GetComponent<BossController>() != null)
                                    preloadAmount = 2;
                                else
                                    preloadAmount = preloadMonsterAmount;
                            }
                            break;

                        case "Particle": preloadAmount = preloadParticleAmount; break;
                        default: preloadAmount = preloadEtcAmount; break;
                    }

                    prefabPool = new PrefabPool(prefab);
                    prefabPool.preloadAmount = preloadAmount;

                    pool.CreatePrefabPool(prefabPool);

                    // 이렇게 모든 파티클의 정보를 뒤져서 게임 시작시 모든 오디오를 강제 초기화합니다.
                    if (source.tag == "Particle")
                    {
                        // After registration, this walks the prefab pool's despawned instances and
                        // stops every PlayAudio under each one, including inactive children.
                        foreach(var v in prefabPool.despawned)
                        {
                            var audios = v.gameObject.GetComponentsInChildren<PlayAudio>(true);
                            foreach (var audio in audios)
                            {
                                audio.Stop();
                            }
                        }
                    }
                }
            }
        }

        public static GameObject Acquire(GameObject source, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject instance = null;

            if (usePool == true)
            {
                Transform t = null;
                SpawnPool pool = GetSpawnPool(source);

                if (pool != null)
                {
                    // When the caller passes no parent, the spawned transform is moved to the
                    // scene root.
                    t = pool.Spawn(source, position, rotation, parent);

                    if (parent == null)
                        t.parent = null;
                }

                if (t != null)
                    instance = t.gameObject;
            }
            else
            {
                // Without pooling, a fresh copy is instantiated on every call.
                instance = GameObject.Instantiate<GameObject>(source, position, rotation, parent);
            }

            if (instance == null)
            {
                Debug.LogError("fail to acquire " + source.name);
                return null;
            }

            // Both paths end here, where the instance is activated and OnAcquire runs before it is
            // returned.
            instance.SetActive(true);

            OnAcquire(instance);

            return instance;
        }

        public static void Release(GameObject instance)
        {
            // OnRelease is sent before the instance is despawned or destroyed.
            OnRelease(instance);

            if (usePool == true)
            {
                Transform t = instance.transform;

                SpawnPool pool = GetSpawnPool(instance);

                if (pool != null)
                {
                    // Objects this pool did not spawn are destroyed instead of despawned.
                    if (pool.IsSpawned(instance.transform) == true)
                        pool.Despawn(t, pool.group);
                    else
                        GameObject.Destroy(instance);
                }
            }
            else
            {
                GameObject.Destroy(instance);
            }
        }

        public static void Clear()
        {
            // This destroys every pool registered in PoolManager, not only the three created here,
            // and then the loader object.
            PoolManager.Pools.DestroyAll();
            
            if (assetGPULoader != null)
            {
                GameObject.Destroy(assetGPULoader.gameObject);
                assetGPULoader = null;
            }
        }

        // 오브젝트  사용시 호출
        private static void OnAcquire(GameObject instance)
        {
            // A Particle-tagged instance gets a ParticleRecycle component on its first acquire if
            // it lacks one.
            switch (instance.tag)
            {
                case "Particle":
                    {
                        ParticleRecycle recycle = instance.GetComponent<ParticleRecycle>();
                        if (recycle == null)
                            recycle = instance.AddComponent<ParticleRecycle>();
                    }
                    break;
            }

            // DontRequireReceiver lets objects without an OnAcquire method be acquired without an
            // error.
            instance.SendMessage("OnAcquire", SendMessageOptions.DontRequireReceiver);
        }

        // 오브젝트 반납시 호출
        private static void OnRelease(GameObject instance)
        {
            // DontRequireReceiver lets objects without an OnRelease method be released without an
            // error.
            instance.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
        }

    }   // public class Pools
}
