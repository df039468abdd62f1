/*
 * Sets up an allied or enemy companion character on the monster base. Its stats come from the
 * companion's spawner and weapon, equipment and level tables, while its actions and affects come
 * from the player tables. Init must store the spawner's data before base.Init runs. Reset assigns
 * the "player" or "nightmare" layer, and GetHostileLayers later reads that layer back. SetAbility
 * derives health, stability, abnormal resistances and skill effect prefabs, and it skips all of
 * these when no player row exists for the companion's level.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
	public class ComradeController : MonsterBaseController
	{
        /// <summary>
        /// Companion stat record from the spawner; SetAbility reads its Level, so it must be set
        /// before abilities are computed.
        /// </summary>
        protected SDataNPC comradeData = null;
        public SDataNPC ComradeData { get { return comradeData; } }

        /// <summary>
        /// Equipment list passed with comradeData to AbilityCalculator.GetAbility to build the
        /// ability totals.
        /// </summary>
        private List<InventoryData> equipments = null;
        /// <summary>
        /// HP recover affect data, looked up once in SetAbility and reused by every RecoverHP call.
        /// </summary>
        private SDataAffect hpRecover = null;

        /// <summary>
        /// Chosen by the spawner; it decides the layer in Reset and so which layers
        /// GetHostileLayers treats as enemies.
        /// </summary>
        private bool friendly = false;
        public bool Friendly { get { return friendly; } }

        public override void Init(Spawner spawner)
        {
            // The spawner's data is copied before base.Init so that anything base initialization
            // does already sees the weapon, equipment and companion data.
            ComradeSpawner comrade_spawner = (ComradeSpawner)spawner;

            if (comrade_spawner != null)
            {
                weaponData = comrade_spawner.GetWeaponData();
                equipments = comrade_spawner.GetEquipments();
                comradeData = comrade_spawner.GetComradeData();

                friendly = comrade_spawner.IsFriendly();

                // With showGaugeOnHUD false, MonsterBaseController.OnSpawn calls ShowGauge, which
                // raises OnEventSetGauge.
                if (friendly)
                {
                    //아군이면 UI 출력 하지 않는다.
                    showGaugeOnHUD = false;
                }
            }

            base.Init(spawner);
        }

        public override void Reset()
        {
            base.Reset();

            // Runs after base.Reset, so this layer replaces anything the base reset left;
            // GetHostileLayers only recognises these two layer names.
            if (friendly)
            {
                cachedObject.layer = LayerMask.NameToLayer("player");
            }
            else
            {
                cachedObject.layer = LayerMask.NameToLayer("nightmare");
            }
        }

        protected override void SetAbility()
        {
            base.SetAbility();

            // Level, element, abnormal type and guard level come from the companion and weapon
            // data, not from a monster record.
            level = comradeData.Level;
            elementType = weaponData.ElementType;
            abnormalType = weaponData.AbnormalType;
            guardLevel = weaponData.GuardLevel;
            ability = AbilityCalculator.GetAbility(equipments, comradeData);

            // The player row for this level adds base Force, Stability and DecStability to the
            // equipment-based ability; with no row, every later step of this method is skipped.
            SDataPlayer data = SystemDataMgr.Instance.PlayerMgr.Find(level);
            
            if (data != null)
            {
                ability.Force += data.Force;
                ability.Stability += data.Stability;
                ability.DecStability += data.DecStability;

                if (hp != null)
                {
                    hp.maxHealth = AbilityCalculator.GetMaxHP(data, ability);

                    // The AutoRecovery skill value is scaled by 0.0001, so a value of 1500 gives
                    // 15%; with maxHealth 5000 this makes extra life 750.
                    float extra_life = hp.maxHealth * (ability.GetSkillValue(SkillType.AutoRecovery) * 0.0001f);
                    hp.SetExtraLife(extra_life);
                }

                curWalkSpeed = walkSpeed;
                // Run speed is set equal to walk speed.
                curRunSpeed = curWalkSpeed;

                if (status != null)
                {
                    status.MaxStability = ability.Stability;
                    // DecStability uses the same 0.0001 scale, applied to max health: 5000 HP with
                    // DecStability 200 gives 100 per second.
                    status.MaxDecStabilityPerSec = hp.maxHealth * (ability.DecStability * 0.0001f);
                    status.SetGroggyAffect(GetAffectData(AffectType.Groggy.ToString()));

                    Abnormal stun = status.GetAbnormal(AbnormalType.Stun);

                    if (stun != null)
                    {
                        // Each abnormal takes its affect from the player affect table, keyed by
                        // the abnormal type's name, and its resistance from the level's player
                        // row; abnormals the status lacks are skipped.
                        stun.Init(GetAffectData(AbnormalType.Stun.ToString()), data.StunResist);
                    }

                    Abnormal weak = status.GetAbnormal(AbnormalType.Weak);

                    if (weak != null)
                    {
                        weak.Init(GetAffectData(AbnormalType.Weak.ToString()), data.WeakResist);
                    }

                    Abnormal poison = status.GetAbnormal(AbnormalType.Poison);

                    if (poison != null)
                    {
                        poison.Init(GetAffectData(AbnormalType.Poison.ToString()), data.PoisonResist);
                    }

                    Abnormal explosion = status.GetAbnormal(AbnormalType.Explosion);

                    if (explosion != null)
                    {
                        explosion.Init(GetAffectData(AbnormalType.Explosion.ToString()), data.ExplosionResist);
                    }
                }

                // Looked up only while still null, so after the first successful lookup, later
                // SetAbility calls reuse the same data without calling Init again.
                if (hpRecover == null)
                {
                    hpRecover = GetAffectData(AffectType.HPRecover.ToString());
                    if (hpRecover != null)
                        hpRecover.Init();
                    else
                        Debug.LogError("cant find hp recover " + name, this);
                }

                // Each skill effect prefab loads from "SkillEffect/" plus the skill type name and
                // is added to the pool only when it loaded.
                if (AbilityCalculator.GetBerserker(ability) > 0)
                {
                    string prefab_name = Util.AppendString("SkillEffect/" + SkillType.Berserker);

                    berserkerEffectPrefab = ResourcesMgr.LoadGameObject(prefab_name);
                    
                    if (berserkerEffectPrefab != null)
                    {
                        Pools.AddToPool(berserkerEffectPrefab);
                    }
                }

                if (ability.GetSkillValue(SkillType.AddGuardLevel) > 0.0f)
                {
                    string prefab_name = Util.AppendString("SkillEffect/" + SkillType.AddGuardLevel);

                    addGuardEffectPrefab = ResourcesMgr.LoadGameObject(prefab_name);

                    if (addGuardEffectPrefab != null)
                    {
                        Pools.AddToPool(addGuardEffectPrefab);
                    }
                }

                if (ability.GetSkillValue(SkillType.AutoRecovery) > 0.0f)
                {
                    string prefab_name = Util.AppendString("SkillEffect/" + SkillType.AutoRecovery);

                    extraLifeEffectPrefab = ResourcesMgr.LoadGameObject(prefab_name);
                    
                    if (extraLifeEffectPrefab != null)
                    {
                        Pools.AddToPool(extraLifeEffectPrefab);
                    }
                }
            }
        }

        protected override void SetActionDatas()
        {
            base.SetActionDatas();

            // Actions are keyed by weapon type name in the player action table. On a duplicate
            // name the first entry is kept and the later one is logged and not initialised.
            string type_name = Weapon_Type.ToString();
            List<SDataAction> action_datas = SystemDataMgr.Instance.PlayerActionMgr.Find(type_name);

            if (action_datas != null)
            {
                for (int i = 0, cnt = action_datas.Count; i < cnt; i++)
                {
                    SDataAction action_data = action_datas[i];

                    if (!actionDatas.ContainsKey(action_data.Name))
                    {
                        action_data.Init();
                        actionDatas.Add(action_data.Name, action_data);
                    }
                    else
                    {
                        Debug.LogError("already exist player action " + action_data.Name, this);
                    }
                }
            }
            // Affect data is set up only after all actions are added.
            SetAffectDatas();
        }

        public override SDataAffect GetAffectData(string name)
        {
            // Companions resolve affects from the player affect table; MonsterController uses the
            // monster table instead.
            return SystemDataMgr.Instance.PlayerAffectMgr.Find(name);
        }

        public override void OnSpawn(bool is_local)
        {
            base.OnSpawn(is_local);
        }

        public override void RecoverHP()
        {
            if (hpRecover != null)
            {
                Affect_HPRecover affect = new Affect_HPRecover();
                // AttackRate is written onto the cached hpRecover data before each apply, so any
                // other holder of that same object also sees 10000. The companion is both creator
                // and target of the affect.
                hpRecover.AttackRate = 10000;
                affect.Init(this, this, ActionType.Enclose, hpRecover, Vector3.zero);
                affect.Apply();
            }
        }

        protected override void Die(Affect_Damage affect)
        {
            // A fatal hit goes to MakeFatal and does not reach base.Die.
            if (affect.IsFatal())
            {
                MakeFatal();
            }
            else
            {
                base.Die(affect);
            }
        }

        public override int GetHostileLayers()
        {
            // Returns a bit mask with one bit per hostile layer; an unknown layer is logged and
            // yields 0, so nothing counts as hostile.
            int layers = 0;

            switch (LayerMask.LayerToName(gameObject.layer))
            {
                case "player":
                    layers = 1 << LayerMask.NameToLayer("nightmare") | 1 << LayerMask.NameToLayer("fallen") | 1 << LayerMask.NameToLayer("giant");
                    break;
                case "nightmare":
                    layers = 1 << LayerMask.NameToLayer("player") | 1 << LayerMask.NameToLayer("fallen") | 1 << LayerMask.NameToLayer("giant");
                    break;
                default:
                    Debug.LogError("unknown layer " + LayerMask.LayerToName(gameObject.layer), this);
                    break;
            }

            return layers;
        }

        public override float GetViewHeight()
        {
            // A viewHeight of zero or less means none is set. The method then falls back to the
            // collider's world top, or to the transform's y when there is no collider.
            if (viewHeight <= 0.0f)
            {
                if (cachedCollider != null)
                {
                    return cachedCollider.bounds.max.y;
                }
                else
                {
                    return cachedTransform.position.y;
                }
            }
            else
            {
                return viewHeight;
            }
        }
	}
}
