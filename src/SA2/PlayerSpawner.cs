/*
 * Spawns the player character from its equipment. SetPlayerInfo resolves the level record and the
 * six equipment slots, applies a trial weapon override, and picks the weapon record whose Type
 * names the prefab folder. Spawn calls PoolInstance while no prefab is loaded; PoolInstance
 * instantiates the prefab, merges the equipment through character, tints remote players by team,
 * and for the local player moves the spawner's light settings onto an object that Update keeps
 * above the character. SetPlayerInfo must therefore run before the first Spawn, and Clear unloads
 * by the same path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
    public class PlayerSpawner : PlayerBaseSpawner
    {
        /// <summary>
        /// Stays empty unless SetPlayerInfo sets it, and PoolInstance renames the spawned object
        /// only when it is not empty.
        /// </summary>
        string playerName = string.Empty;

        SDataPlayer playerData;
        SDataItem weaponData;
        List<InventoryData> equipments;
        GameObject playerPrefab;

        /// <summary>
        /// Created once by PoolInstance for a local player. It stays null for remote players or
        /// when player lights are off.
        /// </summary>
        Transform playerLight;
        TeamType teamType;

        public override void Init()
        {
            base.Init();

            // Players count as local until SetPlayerInfo says otherwise.
            isLocal = true;
        }

        public void SetPlayerInfo(bool is_local, TeamType team_type, int level, string name, List<InventoryData> equips)
        {
            playerData = SystemDataMgr.Instance.PlayerMgr.Find(level);
            // When the game core is up and an equipment list is supplied, the slots come from that
            // list. Otherwise the list is built from the slot values the spawner already holds.
            if (GameCore.IsInitialized == true && equips != null)
            {
                equipments = equips;
                // Every slot is reset to 0 first, so a slot with no matching item stays 0. If two
                // items share a slot, the later one in the list wins.
                weapon = head = upper = lower = gloves = boots = 0;
                for (int i = 0, max = equipments.Count; i < max; i++)
                {
                    InventoryData data = equipments[i];
                    SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(data.item_index);
                    switch (item.Type)
                    {
                        case ItemType.Gauntlet:
                        case ItemType.Blade:
                        case ItemType.Lance:
                        case ItemType.Dual:
                        case ItemType.Hammer:
                        case ItemType.Tachi:
                        case ItemType.OneHand:
                        case ItemType.DualBlade:
                        case ItemType.Glaive:
                        case ItemType.Axe:
                        case ItemType.HandAxe:
                            int weaponindex = item.Index;
                            // In a trial the trial weapon replaces the equipped one, but only when
                            // GetTrialWeapon returns a positive index.
                            TrialMgr trial = gm as TrialMgr;
                            if(trial != null && trial.GetTrialWeapon() > 0)
                            {
                                weaponindex = trial.GetTrialWeapon();
                            }
                            weapon = weaponindex;
                            break;
                        case ItemType.Head:
                            head = item.Index;
                            break;
                        case ItemType.Upper:
                            upper = item.Index;
                            break;
                        case ItemType.Lower:
                            lower = item.Index;
                            break;
                        case ItemType.Gloves:
                            gloves = item.Index;
                            break;
                        case ItemType.Boots:
                            boots = item.Index;
                            break;
                    }
                }
            }
            else
            {
                // Builds six entries in the fixed order weapon, head, upper, lower, gloves, boots,
                // each holding only an item index.
                equipments = new List<InventoryData>();

                InventoryData weapondata = new InventoryData();
                int weaponindex = weapon;
                TrialMgr trial = gm as TrialMgr;
                if(trial != null && trial.GetTrialWeapon() > 0)
                {
                    weaponindex = trial.GetTrialWeapon();
                }
                // Writing the index back keeps the weapon field equal to the list entry, so
                // weaponData and the model use the same weapon.
                weapon = weaponindex;
                weapondata.item_index = weaponindex;
                InventoryData headdata = new InventoryData();
                headdata.item_index = head;
                InventoryData upperdata = new InventoryData();
                upperdata.item_index = upper;
                InventoryData lowerdata = new InventoryData();
                lowerdata.item_index = lower;
                InventoryData glovesdata = new InventoryData();
                glovesdata.item_index = gloves;
                InventoryData bootsdata = new InventoryData();
                bootsdata.item_index = boots;

                equipments.Add(weapondata);
                equipments.Add(headdata);
                equipments.Add(upperdata);
                equipments.Add(lowerdata);
                equipments.Add(glovesdata);
                equipments.Add(bootsdata);
            }

            // weaponData.Type later forms the prefab path Player/<Type>/Player, so Spawn,
            // SimpleInstance and Clear all depend on this lookup.
            weaponData = SystemDataMgr.Instance.ItemMgr.Find(weapon);

            isLocal = is_local;
            teamType = team_type;
            playerName = name;
        }

        protected override void Update()
        {
            if (playerLight != null && spawnedController != null && spawnedController.CachedTransform != null)
            {
                Vector3 pos = spawnedController.CachedTransform.position;
                // Keeps the light 1.3 units above the character's position every frame. It does
                // not follow the character's rotation.
                pos.y += 1.3f;
                playerLight.position = pos;
            }
        }

        public override void Clear()
        {
            // base.Clear destroys the spawned object before character releases the combined
            // equipment.
            base.Clear();

            if (character != null)
            {
                character.Destroy(weapon, new int[] { upper, lower, head, gloves, boots });
            }

            if (playerPrefab != null)
            {
                // Unloads by the same path PoolInstance loaded from. weaponData is not cleared
                // here, so the path can still be built after Clear.
                ResourcesMgr.UnloadObject(Util.AppendString("Player/", weaponData.Type.ToString(), "/Player"));
            }
            playerPrefab = null;

            playerData = null;
        }

        public override GameObject Spawn()
        {
            // The first Spawn after SetPlayerInfo or Clear loads and pools the model; later calls
            // reuse the pooled instance.
            if (playerPrefab == null)
            {
                PoolInstance();
            }
            return base.Spawn();
        }

        public override void OnSpawnedDie()
        {
            base.OnSpawnedDie();

            if (gm != null)
            {
                // Passes this spawner so the game manager can tell which player died. Nothing
                // happens when Init found no manager.
                gm.OnPlayerDie(this);
            }
        }

        public override void OnSpawnedEnd()
        {
            // base.OnSpawnedEnd despawns the character back under the spawner before the game
            // manager is notified.
            base.OnSpawnedEnd();

            if (gm != null)
            {
                gm.OnPlayerEnd(this);
            }
        }

        /// <summary>
        /// Builds the same combined model as PoolInstance but without renaming, team tint, light or
        /// pooling, and returns it active and unparented. Because it sets playerPrefab, a later
        /// Spawn skips PoolInstance and relies on a controller set up by an earlier pool.
        /// </summary>
        public GameObject SimpleInstance()
        {
            playerPrefab = ResourcesMgr.LoadGameObject(Util.AppendString("Player/", weaponData.Type.ToString(), "/Player"));

            if (playerPrefab != null)
            {
                spawned = (GameObject)Instantiate(playerPrefab, cachedTransform.position, cachedTransform.rotation);
                if (spawned != null)
                {
                    spawned = character.Combine(spawned, weapon, new int[] { upper, lower, head, gloves, boots });
                    return spawned;
                }
            }
            return null;
        }

        protected override void PoolInstance()
        {
            playerPrefab = ResourcesMgr.LoadGameObject(Util.AppendString("Player/", weaponData.Type.ToString(), "/Player"));

            if (playerPrefab != null)
            {
                spawned = (GameObject)Instantiate(playerPrefab, cachedTransform.position, cachedTransform.rotation);
                if (spawned != null)
                {
                    spawned = character.Combine(spawned, weapon, new int[] { upper, lower, head, gloves, boots });
                    if (playerName != string.Empty)
                    {
                        spawned.name = playerName;
                    }

                    if (isLocal == false)
                    {
                        // Remote players get a blue rim on the local player's team and a red rim
                        // otherwise. The local player keeps its materials.
                        if (teamType == gm.GetLocalPlayerTeamType())
                        {
                            SetRimShader(Color.blue);
                        }
                        else
                        {
                            SetRimShader(Color.red);
                        }
                    }

                    // The playerLight check makes this block run only once, even if the model is
                    // pooled again.
                    if (isLocal == true && GameCore.UsePlayerLight == true && playerLight == null)
                    {
                        // The spawner's own Light is the template. Its settings are copied to a
                        // new object that Update moves, and then the original component is
                        // destroyed.
                        Light rootlight = GetComponent<Light>();
                        if (rootlight != null)
                        {
                            GameObject lightobj = new GameObject("Player Light");
                            Light light = lightobj.AddComponent<Light>();
                            if (light != null)
                            {
                                light.type = rootlight.type;
                                light.color = rootlight.color;
                                light.intensity = rootlight.intensity;
                                light.range = rootlight.range;
                                light.renderMode = rootlight.renderMode;
                                light.cullingMask = rootlight.cullingMask;

                                playerLight = lightobj.transform;
                            }

                            Destroy(rootlight);
                        }
                        else
                        {
                            Debug.LogError("player spawner has no light", this);
                        }
                    }

                    // Runs last so the controller is initialised on the finished model, which is
                    // then parented under the spawner and hidden.
                    base.PoolInstance();
                }
            }
        }

        public SDataPlayer GetPlayerData()
        {
            return playerData;
        }

        public SDataItem GetWeaponData()
        {
            return weaponData;
        }

        public List<InventoryData> GetEquipments()
        {
            // Returns the stored list itself. When equips was supplied, this is the caller's own
            // list, so later changes by either side are shared.
            return equipments;
        }

        public TeamType GetTeamType()
        {
            return teamType;
        }

        public void SetRespawnPoint(Vector3 pos, Quaternion rot)
        {
            // Moves the spawner, not the character. The next Spawn places the character at this
            // ground-snapped pose.
            cachedTransform.position = pos;
            cachedTransform.rotation = rot;
            Util.PutOnGround(cachedTransform);
        }
    }
}
