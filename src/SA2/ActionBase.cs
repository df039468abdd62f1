/*
 * Base component for a spawned attack action. Init stores the creator and data. Only when the
 * creator is local does Init also pick a hit layer mask and set up the attached Projectile.
 * StartAct turns the projectile on, attaches a pooled effect and calls Act, which opens a hit
 * window by creating the victims list. Trigger callbacks route into OnHit, which filters colliders
 * and passes each new live MoveController to ApplyAffect and CreateAffect. Destroy closes the
 * window, returns the effect and the object to the pools, then spawns the data's NextAction at the
 * current position. Subclasses decide when StartAct, Act and Destroy run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SA2
{
    public class ActionBase : MonoBehaviour
    {
        protected MoveController creator = null;
        protected SDataAction actionData;
        /// <summary>
        /// Objects already hit in the current hit window. Null means no hit is accepted, which is
        /// the state before Act, after StopAct, and on instances whose creator is not local.
        /// </summary>
        protected List<GameObject> victims;
        protected Projectile projectile;
        protected GameObject effect;

        protected Transform cachedTransform;
        /// <summary>
        /// Bit mask of layers this action may hit. The value -1 marks an instance that never got a
        /// mask because its creator is remote. The value 0 from Target.ToNone creates a list that
        /// no collider can pass.
        /// </summary>
        protected int target_Layers = -1;
        /// <summary>
        /// Position recorded at the last Update; CreateAffect subtracts it from the current
        /// position to give affects a direction of travel.
        /// </summary>
        protected Vector3 lastPosition = Vector3.zero;

        public virtual void Init(MoveController creator, MoveController target, SDataAction action_data)
        {
            this.creator = creator;
            this.actionData = action_data;
            // Only the local side resolves hits. A remote creator's copy keeps target_Layers at -1
            // and has no projectile reference, so it never records victims.
            if (creator.IsLocal == true)
            {
                this.target_Layers = SelectTargetLayers(action_data.Target);
                this.projectile = gameObject.GetComponent<Projectile>();
                if (this.projectile != null)
                {
                    this.projectile.Init(creator);
                }
            }
            this.cachedTransform = transform;
            // Seeding lastPosition here makes the trail direction zero until the action first
            // moves.
            this.lastPosition = this.cachedTransform.position;
        }

        protected virtual void Update()
        {
            // Physics triggers run before Update within a frame, so the trail direction read in
            // CreateAffect is the displacement since the previous frame's Update.
            this.lastPosition = this.cachedTransform.position;
        }

        protected void StartAct()
        {
            if (this.projectile != null)
            {
                this.projectile.On();
            }

            GameObject effect_prefab = this.actionData.GetEffectPrefab();
            if (effect_prefab != null)
            {
                this.effect = Pools.Acquire(effect_prefab, this.cachedTransform.position, this.cachedTransform.rotation);
                if (this.effect != null)
                {
                    Transform t = this.effect.transform;
                    Util.SetParent(this.cachedTransform, t);
                    this.effect.SetActive(true);
                }
                else
                {
                    // A failed pool acquire only logs; Act still runs, so the action works without
                    // its visual.
                    Debug.LogError("fail to create effect " + this.actionData.EffectName, this);
                }
            }

            // Act is virtual; each subclass decides how many hit windows open and when they close.
            this.Act();
        }

        protected virtual void Act()
        {
            // A negative mask exists only when Init skipped layer selection, so such instances
            // never collect victims. Otherwise each call starts a fresh list, which lets the same
            // target be hit again in the next window.
            if (this.target_Layers < 0)
            {
                this.victims = null;
            }
            else
            {
                this.victims = new List<GameObject>();
            }
        }

        protected void StopAct()
        {
            this.victims = null;
        }

        public virtual void Destroy()
        {
            // Victims are dropped first so that OnHit ignores any contact reported before the
            // component is actually removed.
            this.StopAct();

            if (this.projectile != null)
            {
                this.projectile.Off();
            }

            if (this.effect != null)
            {
                // An effect that carries an ObjectDestructor is only detached from the action and
                // left in the scene. Any other effect goes straight back to the pool.
                ObjectDestructor des = this.effect.GetComponent<ObjectDestructor>();
                if (des != null)
                {
                    this.effect.transform.parent = null;
                }
                else
                {
                    Pools.Release(this.effect);
                }

                this.effect = null;
            }

            // Object.Destroy removes this component at the end of the frame, so actionData and
            // cachedTransform are still readable for the next-action spawn below.
            GameObject.Destroy(this);
            Pools.Release(gameObject);

            // Chaining: an action with a NextAction name spawns its follower as it ends, for
            // example a projectile leaving a floor area where it landed.
            if (this.actionData.NextAction != String.Empty)
            {
                this.CreateNextAction(this.actionData.NextAction);
            }
        }

        protected void CreateNextAction(string action_name)
        {
            // The follower is looked up by name through the same creator; an unknown name yields
            // null and nothing is spawned.
            SDataAction next_action_data = this.creator.GetActionData(action_name);
            if (next_action_data != null)
            {
                switch (next_action_data.Type)
                {
                    // Moving actions start from the point where this action ended.
                    case ActionType.Shot:
                    case ActionType.Throw:
                    case ActionType.Homming:
                        {
                            ActionBase action = this.creator.CreateAction(next_action_data);
                            if(action != null)
                                action.cachedTransform.position = this.cachedTransform.position;
                        }
                        break;
                    // Floor actions are snapped onto the ground below the point where this action
                    // ended.
                    case ActionType.Floor:
                        {
                            FloorAction floor_action = this.creator.CreateAction(next_action_data) as FloorAction;
                            if (floor_action != null)
                                floor_action.PutOnGround(this.cachedTransform.position);
                        }
                        break;
                    // Other action types cannot be chained and are only logged.
                    default:
                        Debug.LogError(next_action_data.Name + " cant be next action " + next_action_data.Type, this);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the data's Target to a layer mask. ToMe gives the creator's own layer bit, so layer
        /// 8 gives 256. ToEnemy gives the hostile layers plus the "breakable" layer. ToNone and
        /// unknown values give 0.
        /// </summary>
        protected int SelectTargetLayers(Target target)
        {
            int target_Layers = 0;
            switch (target)
            {
                case Target.ToNone:
                    break;
                case Target.ToMe:
                    target_Layers = 1 << this.creator.gameObject.layer;
                    break;
                case Target.ToEnemy:
                    target_Layers = this.creator.GetHostileLayers();
                    // Example: a hostile mask 0x400 with breakable on layer 12 gives 0x400 |
                    // 0x1000 = 0x1400.
                    target_Layers = target_Layers | (1 << LayerMask.NameToLayer("breakable"));
                    break;
                default:
                    Debug.LogError("unknown target type " + target, this);
                    break;
            }
            return target_Layers;
        }

        private void OnTriggerEnter(Collider other)
        {
            OnHit(other);
        }

        /// <summary>
        /// Stay repeats the check on every physics step. A target that entered while no window was
        /// open is therefore still hit once a window opens, and the victims list stops repeats
        /// within one window.
        /// </summary>
        private void OnTriggerStay(Collider other)
        {
            OnHit(other);
        }

        protected virtual void OnHit(Collider other)
        {
            if (this.victims == null)
            {
                return;
            }

            if (this.victims.Contains(other.gameObject))
            {
                return;
            }

            int layer = 1 << other.gameObject.layer;
            if ((target_Layers & layer) == 0)
            {
                return;
            }

            // A layer match is not enough. ToMe accepts only the creator's own object, and ToEnemy
            // rejects it even when the creator's layer is in the hostile mask.
            switch (this.actionData.Target)
            {
                case Target.ToMe:
                    if(this.creator.gameObject != other.gameObject)
                        return;
                    break;
                case Target.ToEnemy:
                    if (this.creator.gameObject == other.gameObject)
                        return;
                        break;
            }

           MoveController target = other.GetComponent<MoveController>();
            // Only live MoveControllers are recorded, so other objects that pass the mask are
            // rechecked on each stay but never affected.
            if (target != null && target.IsAlive == true)
            {
                this.victims.Add(other.gameObject);
                this.ApplyAffect(target);
            }
        }

        protected void ApplyAffect(MoveController target)
        {
            // An empty AffectName means the action applies nothing, even to valid victims.
            if (this.actionData.AffectName != String.Empty)
            {
                Affect affect = this.CreateAffect(this.actionData, target);
                if (affect != null)
                {
                    target.AddAffect(affect);
                }
                else
                {
                    Debug.LogError("fail to create affect " + this.actionData.Name, this);
                }
            }
        }

        /// <summary>
        /// Builds the affect class that matches the looked-up affect data's type and initialises it
        /// with this action's type and travel direction. Returns null and logs when the data is
        /// missing or the type is unknown.
        /// </summary>
        protected Affect CreateAffect(SDataAction action_data, MoveController target)
        {
            SDataAffect action_affect_data = this.creator.GetAffectData(action_data.AffectName);
            if (action_affect_data != null)
            {
                Affect affect = null;
                switch (action_affect_data.Type)
                {
                    case AffectType.PowerUp:
                        affect = new Affect_PowerUp();
                        break;
                    case AffectType.DefenseUp:
                        affect = new Affect_DefenseUp();
                        break;
                    case AffectType.Parry:
                        affect = new Affect_Parry();
                        break;
                    case AffectType.Damage:
                        affect = new Affect_Damage();
                        break;
                    case AffectType.Invincible:
                        affect = new Affect_Invincible();
                        break;
                    default:
                        Debug.LogError("unknown affect type " + action_affect_data.Type, this);
                        return null;
                }

                if (affect != null)
                {
                    // Movement since the previous Update, not normalised; for example, going from
                    // (0,0,0) to (0,0,0.5) gives (0,0,0.5).
                    Vector3 trail_dir = this.cachedTransform.position - this.lastPosition;
                    affect.Init(this.creator, target, actionData.Type, action_affect_data, trail_dir);
                    return affect;
                }
            }
            // Every listed case assigns a new object, so this line is reached only when the affect
            // data lookup returned null.
            Debug.LogError("fail to create afect " + action_data.AffectName, this);
            return null;
        }
    }
}
