/*
 * Drives a player character on top of MoveController. Init takes player, weapon, equipment and
 * team data from the spawner. SetAbility turns that data into stats, HP, stability, abnormal-state
 * resistances and pooled skill effects, and Reset assigns tag and layer depending on whether the
 * player is local and on the local team. Each frame SetCommand turns stick input into a
 * camera-relative direction and passes it with the command to characterAnimation, while camera
 * requests go through the optional CameraMan. Combo, damage, pickup and gauge changes are
 * published through events, and Photon RPCs plus SendDamage filtering decide what crosses the
 * network.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RootMotion.FinalIK;

namespace SA2
{
    public class PlayerController : MoveController
    {
        #region event
        public event Action<Affect_Damage, Ability> OnEventDamage;
        public event Action OnEventStartCutScene;
        public event Action OnEventEndCutScene;
        /// <summary>
        /// This event is a Func, so with several subscribers only the last handler's return value
        /// reaches SetCombo, where a true result marks the super combo.
        /// </summary>
        public event Func<ComboType, Command, bool> OnEventSetCombo;
        public event Action OnEventClearCombo;
        /// <summary>
        /// Raised by SetSuperComboGauge, which passes the normalized value and the addition flag
        /// through unchanged.
        /// </summary>
        public event Action<float, bool> OnEventSetSuperComboGauge;
        public event Action<DropData[]> OnEventPickUpItem;

        /// <summary>
        /// Unlike the members above, these are plain public delegate fields, so outside code can
        /// replace or invoke them directly.
        /// </summary>
        public Action OnEventEndPoint;
        public Action<AbnormalType> OnEventSetAbnormalHPGauge;
        #endregion

        /// <summary>
        /// Seconds spent running while the camera is unlocked, clamped to 1 once reached.
        /// SetCommand only starts easing toward runSpeed after this passes 1, and resets it to 0
        /// whenever the character stops running.
        /// </summary>
        protected float timeToRun = 0;

        private TeamType teamType;

        private CameraMan cameraMan = null;
        protected Rage rage;

        #region screen space
        /// <summary>
        /// Yaw-only camera basis, rebuilt by SetScreenMovement on every SetCommand so that stick
        /// input maps onto the ground plane regardless of camera pitch.
        /// </summary>
        Quaternion screenMovementSpace;
        Vector3 screenMovementForward;
        Vector3 screenMovementRight;
        #endregion

        protected SDataPlayer playerData;
        private List<InventoryData> equipments;

        /// <summary>
        /// Set when an OnEventSetCombo handler accepts a combo and cleared by ClearCombo;
        /// IsSuperCombo reports it.
        /// </summary>
        private bool isSuperCombo;
        /// <summary>
        /// HP recovery affect data, looked up and initialised once in SetAbility and reused by
        /// every RecoverHP call.
        /// </summary>
        private SDataAffect hpRecover;
        /// <summary>
        /// Foot-grounding IK found among the children in Init. SetIK turns its GameObject off
        /// during part attacks and back on afterwards.
        /// </summary>
        private GrounderIK grounderIK;

        public TeamType TeamType
        {
            get { return teamType; }
        }

        public CameraMan CameraMan
        {
            get { return cameraMan; }
        }

        public Rage Rage
        {
            get { return rage; }
        }

        public override void Init(Spawner spawner)
        {
            // These fields are assigned before base.Init runs, because SetAbility reads
            // playerData, weaponData and equipments.
            PlayerSpawner ps = (PlayerSpawner)spawner;
            if (ps != null)
            {
                playerData = ps.GetPlayerData();
                weaponData = ps.GetWeaponData();
                equipments = ps.GetEquipments();
                teamType = ps.GetTeamType();
            }

            base.Init(spawner);
            rage = GetComponent<Rage>();
            if (rage != null)
            {
                rage.Init(this);
            }

            // Skill values are scaled by 0.0001, so a value of 1500 gives 0.15; with walkSpeed 4
            // that adds 0.6 to both curWalkSpeed and runSpeed. ability must already hold the
            // computed stats at this point.
            float addMoveSpeed = ability.GetSkillValue(SkillType.AddMoveSpeed) * 0.0001f;
            float speed = walkSpeed * addMoveSpeed;
            curWalkSpeed += speed;
            runSpeed += speed;

            grounderIK = GetComponentInChildren<GrounderIK>();
        }

        public override void Reset()
        {
            base.Reset();

            // With no gm the player is treated as local. Otherwise only the spawner registered as
            // gm.LocalPlayerSpawner is tagged Player, and SendDamage later branches on these tags.
            if (gm == null || spawner == gm.LocalPlayerSpawner)
                cachedObject.tag = "Player";
            else
                cachedObject.tag = "NetPlayer";

            // Players on the local team go on the player layer and everyone else on nightmare.
            // GetHostileLayers builds its mask from this layer, so the two must stay in step.
            if (gm == null || teamType == gm.GetLocalPlayerTeamType())
                cachedObject.layer = LayerMask.NameToLayer("player");
            else
                cachedObject.layer = LayerMask.NameToLayer("nightmare");

            if (rage != null)
            {
                rage.Reset();
            }

            if (cameraMan != null)
            {
                cameraMan.Reset(this);
            }

            // After a reset, running builds up again from walk speed.
            timeToRun = 0;
        }

        public void SetCameraMan(CameraMan camera_man)
        {
            cameraMan = camera_man;
            // Resets the camera against this player right away, so camera_man must not be null.
            cameraMan.Reset(this);
        }

        protected override void SetAbility()
        {
            base.SetAbility();
            // Copies level and weapon stats, then replaces ability with the equipment totals plus
            // the player's own Force, Stability and DecStability.
            level = playerData.Level;
            elementType = weaponData.ElementType;
            abnormalType = weaponData.AbnormalType;
            guardLevel = weaponData.GuardLevel;
            ability = AbilityCalculator.GetAbility(equipments, true);
            ability.Force += playerData.Force;
            ability.Stability += playerData.Stability;
            ability.DecStability += playerData.DecStability;

            if (hp != null)
            {
                hp.maxHealth = AbilityCalculator.GetMaxHP(playerData, ability);
                // Extra life is a fraction of max HP: with maxHealth 2000 and an AutoRecovery
                // value of 500, 2000 × 0.05 = 100.
                float autoRecovery = hp.maxHealth * (ability.GetSkillValue(SkillType.AutoRecovery) * 0.0001f);
                hp.SetExtraLife(autoRecovery);
            }

            if (status != null)
            {
                status.MaxStability = ability.Stability;
                // Stability drain per second scales with max HP in the same way: DecStability 300
                // on 2000 HP gives 60.
                status.MaxDecStabilityPerSec = hp.maxHealth * (ability.DecStability * 0.0001f);
                status.SetGroggyAffect(GetAffectData(AffectType.Groggy.ToString()));

                // Each abnormal is configured only if status has it. It is paired with the affect
                // data of the same name and the matching resistance from playerData.
                Abnormal abnormal = status.GetAbnormal(AbnormalType.Stun);

                if (abnormal != null)
                {
                    abnormal.Init(GetAffectData(AbnormalType.Stun.ToString()), playerData.StunResist);
                }

                abnormal = status.GetAbnormal(AbnormalType.Weak);

                if (abnormal != null)
                {
                    abnormal.Init(GetAffectData(AbnormalType.Weak.ToString()), playerData.WeakResist);
                }

                abnormal = status.GetAbnormal(AbnormalType.Poison);

                if (abnormal != null)
                {
                    abnormal.Init(GetAffectData(AbnormalType.Poison.ToString()), playerData.PoisonResist);
                }

                abnormal = status.GetAbnormal(AbnormalType.Explosion);

                if (abnormal != null)
                {
                    abnormal.Init(GetAffectData(AbnormalType.Explosion.ToString()), playerData.ExplosionResist);
                }
            }

            // The null check means repeated SetAbility calls neither reload nor re-Init this
            // affect. If it cannot be found, RecoverHP does nothing.
            if (hpRecover == null)
            {
                hpRecover = GetAffectData(AffectType.HPRecover.ToString());

                if (hpRecover != null)
                    hpRecover.Init();
                else
                    Debug.LogError("cant find hp recover " + name, this);
            }

            // Each of the three skill effect prefabs is loaded and pooled only when the matching
            // skill is present.
            if (AbilityCalculator.GetBerserker(ability) > 0)
            {
                string path = Util.AppendString("SkillEffect/" + SkillType.Berserker);
                berserkerEffectPrefab = ResourcesMgr.LoadGameObject(path);

                if (berserkerEffectPrefab != null)
                {
                    Pools.AddToPool(berserkerEffectPrefab);
                }
            }

            if (ability.GetSkillValue(SkillType.AddGuardLevel) > 0)
            {
                string path = Util.AppendString("SkillEffect/" + SkillType.AddGuardLevel);
                addGuardEffectPrefab = ResourcesMgr.LoadGameObject(path);

                if (addGuardEffectPrefab != null)
                {
                    Pools.AddToPool(addGuardEffectPrefab);
                }
            }

            if (ability.GetSkillValue(SkillType.AutoRecovery) > 0)
            {
                string path = Util.AppendString("SkillEffect/" + SkillType.AutoRecovery);
                extraLifeEffectPrefab = ResourcesMgr.LoadGameObject(path);

                if (extraLifeEffectPrefab != null)
                    Pools.AddToPool(extraLifeEffectPrefab);
            }
        }

        public void OnTargeting(bool isTargeting)
        {
            if (cameraMan == null)
                return;

            if (isTargeting == true)
                cameraMan.Lock();
            else
                cameraMan.UnLock();
        }

        protected override void SetActionDatas()
        {
            base.SetActionDatas();
            // Player actions are grouped by weapon type name, so the action set follows the
            // equipped weapon.
            string path = Weapon_Type.ToString();

            List<SDataAction> actions = SystemDataMgr.Instance.PlayerActionMgr.Find(path);
            if (actions != null)
            {
                int cnt = actions.Count;

                for (int j = 0; j < cnt; j++)
                {
                    SDataAction action = actions[j];

                    // When a name is already present, whether from base data or from earlier in
                    // this list, the first entry is kept; the later one is logged and never
                    // initialised.
                    if (actionDatas.ContainsKey(action.Name) == false)
                    {
                        action.Init();
                        actionDatas.Add(action.Name, action);
                    }
                    else
                        Debug.LogError("already exist player action " + action.Name, this);
                }
            }

            // Affect data is set up only after all actions are registered.
            SetAffectDatas();
        }

        /// <summary>
        /// Player affects come from the player affect table rather than the base lookup. Callers in
        /// this class pass names such as the Groggy, Stun and HPRecover enum strings.
        /// </summary>
        public override SDataAffect GetAffectData(string name)
        {
            return SystemDataMgr.Instance.PlayerAffectMgr.Find(name);
        }

        public override void SetMotionBlur(float strength)
        {
            if (cameraMan != null)
                cameraMan.SetMotionBlur(strength);
        }

        public override void ZoomInCamera(float in_speed, float fov)
        {
            if (cameraMan != null)
                cameraMan.ZoomIn(in_speed, fov);
        }

        public override void ZoomOutCamera(float out_speed)
        {
            // Once the game reaches the End process, zoom-out requests are ignored and the camera
            // keeps its current zoom.
            if (gm.CurProcess == GameMgr.GameProcess.End)
                return;

            if (cameraMan != null)
                cameraMan.ZoomOut(out_speed);
        }

        public void SetScreenMovement()
        {
            if (cameraMan == null)
                return;

            // Only the camera's yaw is kept: for a camera yawed 90 degrees, forward becomes world
            // +X and right becomes world -Z.
            screenMovementSpace = Quaternion.Euler(0, cameraMan.MainCameraTransform.eulerAngles.y, 0);
            screenMovementForward = screenMovementSpace * Vector3.forward;
            screenMovementRight = screenMovementSpace * Vector3.right;
        }

        public void OnStartCutScene()
        {
            if (cameraMan != null)
                cameraMan.OnStartCutScene();

            if (OnEventStartCutScene != null)
                OnEventStartCutScene();
        }

        public void OnEndCutScene()
        {
            if (cameraMan != null)
                cameraMan.OnEndCutScene();

            if (OnEventEndCutScene != null)
                OnEventEndCutScene();
        }

        public void SetLook(Vector2 look)
        {
            if (cameraMan != null)
                cameraMan.SetLook(look);
        }

        public override void SetCommand(Vector2 move_input, Command cmd)
        {

            // Only the owning client processes input, and a dead player ignores it.
            if (isLocal == false)
                return;

            if (hp.IsAlive == false)
                return;

            // During a part attack the character is stopped and the command dropped, but the
            // direction is still computed and passed on.
            if (IsPartAttacking == true)
            {
                Move(Vector3.zero);
                cmd = Command.None;
            }

            Vector3 move = Vector3.zero;
            SetScreenMovement();
            // Input (0, 1) follows the camera's forward. Input (1, 1) is normalised to unit
            // length, so diagonal movement is not faster.
            move = move_input.x * screenMovementRight + move_input.y * screenMovementForward;
            move.Normalize();

            // Here we calculate how fast our character should move this frame based on key inputs
            if (characterAnimation.IsRunning() == true)
            {
                // Can go faster if running
                if (cameraMan.CurLockState == CameraMan.LockState.Lock)
                {
                    // While the camera is locked on, running is capped at walk speed.
                    curRunSpeed = curWalkSpeed;
                }        
                else
                {
                    // Run speed only starts to rise after a second of continuous running. After
                    // that, each frame closes Time.deltaTime × 2 of the gap to runSpeed, about 3%
                    // per frame at 60 fps.
                    timeToRun += Time.deltaTime;

                    if (timeToRun > 1.0f)
                    {
                        timeToRun = 1;
                        curRunSpeed = Mathf.Lerp(curRunSpeed, runSpeed, Time.deltaTime * 2f);
                    }
                }
                
            }
            else
            {
                curRunSpeed = curWalkSpeed;
                timeToRun = 0;
            }

            if (characterAnimation != null)
                characterAnimation.SetCommand(move, cmd);
        }

        public override bool IsAiming()
        {
            // Aiming means only that a target controller is set.
            if (targetController != null)
                return true;

            return false;
        }

        protected override void Die(Affect_Damage affect)
        {
            base.Die(affect);

            // Rage is stopped after the base death handling has run.
            if (rage != null)
                rage.StopRage();
        }

        public override void RecoverHP()
        {
            // Requires both a potion left in gm and the HPRecover data. AttackRate is set to 10000
            // on that data before each use; the affect is then applied to the player itself, and
            // gm.ResumePotion is called.
            if (gm.TotalPotionCount > 0 && hpRecover != null)
            {
                Affect_HPRecover affect = new Affect_HPRecover();
                hpRecover.AttackRate = 10000;
                affect.Init(this, this, ActionType.Enclose, hpRecover, Vector3.zero);
                affect.Apply();
                gm.ResumePotion();
            }
        }

        public override void Move(Vector3 move)
        {
            if (isLocal == false)
                return;

            if (characterAnimation == null)
                return;

            Vector3 add_move = Vector3.zero;

            // While evading, the UpgradeEvade skill adds a share of the move: a value of 3000
            // turns a move into move × 1.3.
            if (characterAnimation.animator != null)
            {
                if (characterAnimation.IsEvading() == true)
                    add_move = move * ability.GetSkillValue(SkillType.UpgradeEvade) * 0.0001f;
            }

            base.Move(move + add_move);
        }

        public override void StartPart_Attack(BreakablePart breakable_part)
        {
            // Ignored while a part attack is already in progress.
            if (IsPartAttacking)
                return;

            // Abnormal states are cleared with AffectType.None before the player is pinned to the
            // part.
            ClearAbnormals(AffectType.None);

            partAttackTo = breakable_part;
            Transform target = partAttackTo.transform;

            SetIK(false);

            Vector3 direction;
            Vector3 position;
            // With a startPosition, the player snaps to its position and facing, keeping the
            // current facing if that forward is zero. Otherwise the player is teleported, with the
            // derived direction as forward, to the ground point 0.1 units back from the part along
            // that direction.
            if (breakable_part.startPosition != null)
            {
                Transform owner = breakable_part.GetOwner().CachedTransform;

                direction = breakable_part.startPosition.forward;
                position = breakable_part.startPosition.position;
                cachedTransform.position = position;

                if (direction != Vector3.zero)
                    cachedTransform.forward = direction;
            }
            else
            {
                direction = -Util.GetFlatDirection(partAttackTo.GetOwner().CachedTransform.position, target.position);
                Util.GetGroundContact(target.position - direction * 0.1f, out position);
                Teleport(position, direction);
            }

            // The animation starts before the base bookkeeping, and the camera is told last.
            characterAnimation.StartPart_Attack(breakable_part);

            base.StartPart_Attack(breakable_part);

            if (cameraMan != null)
                cameraMan.OnStartPart_Attack(breakable_part); 
        }

        public override void EndPart_Attack()
        {
            if (partAttackTo != null)
            {
                // The owner is captured here because partAttackTo is cleared below, yet the owner
                // is still needed for repositioning and for the PartBreak affect.
                MoveController partOwner = partAttackTo.GetOwner();

                SetIK(true);

                Vector3 dir = cachedTransform.position - partOwner.CachedTransform.position;
                // The player is placed on the ground just outside both radii, on the flat side it
                // already stood on, facing the owner. For example, an owner radius of 3 and a
                // player radius of 0.5 put it 3.6 units from the owner's centre.
                float dist = partOwner.GetRadius() + GetRadius() + 0.1f;

                Vector3 flatDir = Util.GetFlatVector3(dir);
                Vector3 pos;

                Util.GetGroundContact(partOwner.CachedTransform.position + (flatDir * dist), out pos);
                cachedTransform.position = pos;
                cachedTransform.forward = -flatDir;

                // Nearby characters are pushed with Push2 after repositioning. Then the part is
                // broken and the reference cleared before base.EndPart_Attack runs.
                PushAround("Push2");

                partAttackTo.Broken();
                partAttackTo = null;

                base.EndPart_Attack();

                if(cameraMan != null)
                    cameraMan.OnEndPart_Attack();

                // A living player finishes with an Affect_Explosion built from PartBreak data and
                // added to the owner; if that data is missing, only a warning is logged.
                if (IsAlive == true)
                {
                    SDataAffect data = GetAffectData("PartBreak");

                    if (data != null)
                    {
                        Affect affect = new Affect_Explosion();
                        affect.Init(this, partOwner, ActionType.Direct, data, Vector3.zero);
                        partOwner.AddAffect(affect);
                    }
                    else
                    {
                        Debug.LogWarning("cant find affect PartBreak", this);
                    }
                }
            }
        }

        private void SetIK(bool enable)
        {
            if (grounderIK != null)
                grounderIK.gameObject.SetActive(enable);
        }

        public override bool OnSuccessParry(MoveController attacker)
        {
            // On a successful base parry the player gets one second of invincibility, and other
            // clients are told to play the parry. The method returns false in every case.
            if (base.OnSuccessParry(attacker) == true)
            {
                hp.Invincible(1f);

                if (Can_SendMessage() == true)
                {
                    photonView.RPC("RPC_SuccessParry", PhotonTargets.Others);
                }
            }

            return false;
        }

        public override void Teleport(Vector3 pos, Vector3 forward)
        {
            base.Teleport(pos, forward);

            // Only the local player's camera is reset to follow the teleport.
            if(isLocal == true)
                cameraMan.Reset(this);
        }

        public void OnPlayerPickEndPoint()
        {
            // A dead player ignores the end point. Otherwise rage stops, the pray animation plays
            // and OnEventEndPoint fires.
            if (IsAlive == false)
                return;

            if (rage != null)
                rage.StopRage();

            if (characterAnimation != null)
                characterAnimation.Pray();

            if (OnEventEndPoint != null)
                OnEventEndPoint();
        }

        public override int GetHostileLayers()
        {
            
            int mask = 0;

            // Masks follow the layers set in Reset. A player-layer character targets nightmare,
            // fallen and giant; a nightmare-layer character targets player; any other layer logs
            // an error and returns 0.
            switch (LayerMask.LayerToName(cachedObject.layer))
            {
                case "player":
                    mask = (1 << LayerMask.NameToLayer("nightmare"));

                    mask |= (1 << LayerMask.NameToLayer("fallen"));
                    mask |= (1 << LayerMask.NameToLayer("giant"));
                    break;

                case "nightmare":
                    mask = (1 << LayerMask.NameToLayer("player"));
                    break;

                default:
                    Debug.LogError("unknown layer " + LayerMask.LayerToName(cachedObject.layer), this);
                    break;
            }

            return mask;
        }

        public override void SetCombo(ComboType combo_type, Command cmd)
        {
            if (OnEventSetCombo != null)
            {
                // The combo is marked super only when the handler accepts it, and the super combo
                // gauge in status is then cleared. With no subscribers, nothing changes.
                if (OnEventSetCombo(combo_type, cmd) == true)
                {
                    isSuperCombo = true;

                    if (status != null)
                    {
                        status.ClearSuperComboGauge();
                    }
                }
            }
        }

        public override void ClearCombo()
        {
            isSuperCombo = false;

            if (OnEventClearCombo != null)
            {
                OnEventClearCombo();
            }
        }

        public override bool IsSuperCombo()
        {
            return isSuperCombo;
        }

        public override void SetSuperComboGauge(float normalized_gauge, bool is_add)
        {
            if (OnEventSetSuperComboGauge != null)
                OnEventSetSuperComboGauge(normalized_gauge, is_add);
        }

        public override bool StartRage()
        {
            // Only the owning client can start rage, and it returns true once rage.StartRage has
            // run.
            if (isLocal == false)
                return false;
            
            rage.StartRage();

            return true;
        }

        public override void StopRage()
        {
            // The local animation stops first. Then, if Can_SendMessage allows, other clients are
            // told through RPC_StopRage.
            characterAnimation.StopRage();

            if (Can_SendMessage() == true)
            {
                photonView.RPC("RPC_StopRage", PhotonTargets.Others);
            }
        }

        public override bool IsRageFull()
        {
            return rage.IsFull();
        }

        public override bool Can_SendMessage()
        {
            // Messages go out only from the owning client while connected, so remote copies never
            // rebroadcast.
            if (NetworkMgr.IsConnected() == false)
                return false;

            if (isLocal == false)
                return false;

            return true;
        }

        protected override void OnHit(Affect_Damage affect)
        {
            base.OnHit(affect);

            if (rage != null)
            {
                float add_rage = affect.GetRage();
                // The AddRage skill scales the hit's rage, and a super combo doubles it: 10 rage
                // with an AddRage value of 2000 gives 12, or 24 during a super combo.
                add_rage += (add_rage * ability.GetSkillValue(SkillType.AddRage) * 0.0001f);

                if (affect.IsSuperCombo() == true)
                    add_rage *= 2;

                rage.AddRage(add_rage);
            }
        }

        public override void OnPickupItem(DropData[] drop_item)
        {
            base.OnPickupItem(drop_item);

            if (OnEventPickUpItem != null)
                OnEventPickUpItem(drop_item);
        }

        protected override void OnDamage(Affect_Damage affect)
        {
            // After the base handling, subscribers receive the damage affect together with the
            // Ability property.
            base.OnDamage(affect);

            if (OnEventDamage != null)
                OnEventDamage(affect, Ability);
        }

        public override void SetAbnormalHPGauge(AbnormalType type)
        {
            if (OnEventSetAbnormalHPGauge != null)
                OnEventSetAbnormalHPGauge(type);
        }

        protected override void SendDamage(Affect affect)
        {
            // On the owning client, only damage created by a local Monster-tagged character is
            // forwarded. On a remote copy, only damage whose creator is tagged Player is
            // forwarded. Everything else stops here.
            if (isLocal == true)
            {
                if (affect.Creator.CompareTag("Monster") == true && affect.Creator.IsLocal == true)
                {
                    base.SendDamage(affect);
                }
            }
            else
            {
                if (affect.Creator.CompareTag("Player") == true)
                {
                    base.SendDamage(affect);
                }
            }
        }

        #region RPC
        /// <summary>
        /// Invoked on other clients by OnSuccessParry to play the parry attack there.
        /// </summary>
        [PunRPC]
        void RPC_SuccessParry()
        {
            if (characterAnimation != null)
                characterAnimation.StartParry_Attack();
        }

        /// <summary>
        /// Invoked on other clients by StopRage; it only stops the animation.
        /// </summary>
        [PunRPC]
        void RPC_StopRage()
        {
            if (characterAnimation != null)
                characterAnimation.StopRage();
        }        
        #endregion        
    }
}
