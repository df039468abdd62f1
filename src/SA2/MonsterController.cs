/*
 * Sets up a table-driven monster whose stats, actions and affects all come from the monster record
 * its spawner provides. Init stores that record before base.Init. Reset and SetAbility both
 * dereference it, so they depend on it being set. Reset turns the record's tribe into a layer, and
 * GetHostileLayers maps that layer to a mask of the other tribes plus the player. GetViewHeight
 * adjusts the base eye height by where the animated foot sits relative to the transform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
	public class MonsterController : MonsterBaseController
	{
        /// <summary>
        /// Its setter lets the record be replaced after Init, and later Reset, SetAbility and
        /// SetActionDatas calls read the new value.
        /// </summary>
        protected SDataMonster monsterData = null;
        public SDataMonster MonsterData {
            get {
                return monsterData;
            }
            set {
                monsterData = value;
            }
        }

        public override void Init(Spawner spawner)
        {
            // The record is taken before base.Init so that base initialization already sees it.
            MonsterSpawner monster_spawner = (MonsterSpawner)spawner;

            if (monster_spawner != null)
            {
                monsterData = monster_spawner.GetMonsterData();
            }

            base.Init(spawner);
        }

        public override void Reset()
        {
            base.Reset();

            // An unknown tribe is logged and the layer is left unchanged; GetHostileLayers
            // recognises only these three tribe layers.
            switch (monsterData.Tribe)
            {
                case Tribe.Nightmare:
                    gameObject.layer = LayerMask.NameToLayer("nightmare");
                    break;
                case Tribe.Fallen:
                    gameObject.layer = LayerMask.NameToLayer("fallen");
                    break;
                case Tribe.Giant:
                    gameObject.layer = LayerMask.NameToLayer("giant");
                    break;
                default:
                    Debug.LogError("unknown tribe " + monsterData.Tribe, this);
                    break;
            }
        }

        protected override void SetAbility()
        {
            base.SetAbility();

            level = monsterData.Level;
            elementType = monsterData.ElementType;
            abnormalType = monsterData.AbnormalType;
            guardLevel = monsterData.GuardLevel;
            // Unlike companions, monster abilities are copied from the record with no level table
            // or equipment added.
            ability.Init(monsterData.Ability);

            if (hp != null)
            {
                hp.maxHealth = monsterData.MaxHP;
            }

            if (status != null)
            {
                // The groggy limit comes from GroggyResist. DecStability uses a 0.0001 scale on
                // max health: 8000 HP with DecStability 150 gives 120 per second.
                status.MaxGroggy = monsterData.GroggyResist;
                status.MaxStability = ability.Stability;
                status.MaxDecStabilityPerSec = hp.maxHealth * (ability.DecStability * 0.0001f);
                status.SetGroggyAffect(GetAffectData(monsterData.GroggyAffect));

                Abnormal stun = status.GetAbnormal(AbnormalType.Stun);

                if (stun != null)
                {
                    // Each abnormal's affect name and resistance come from the monster record, and
                    // the affect is resolved through the monster affect table.
                    stun.Init(GetAffectData(monsterData.StunAffect), monsterData.StunResist);
                }

                Abnormal weak = status.GetAbnormal(AbnormalType.Weak);

                if (weak != null)
                {
                    weak.Init(GetAffectData(monsterData.WeakAffect), monsterData.WeakResist);
                }

                Abnormal poison = status.GetAbnormal(AbnormalType.Poison);

                if (poison != null)
                {
                    poison.Init(GetAffectData(monsterData.PoisonAffect), monsterData.PoisonResist);
                }

                Abnormal explosion = status.GetAbnormal(AbnormalType.Explosion);

                if (explosion != null)
                {
                    explosion.Init(GetAffectData(monsterData.ExplosionAffect), monsterData.ExplosionResist);
                }
            }
        }

        protected override void SetActionDatas()
        {
            base.SetActionDatas();

            string name = monsterData.Name;
            // Actions are keyed by the monster's name in the monster action table; a duplicate
            // name keeps the first entry and logs the later one.
            List<SDataAction> action_datas = SystemDataMgr.Instance.MonsterActionMgr.Find(name);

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
                        Debug.LogError("already exist monster action " + action_data.Name, this);
                    }
                }
            }
            SetAffectDatas();
        }

        public override SDataAffect GetAffectData(string name)
        {
            // Monsters resolve affects, including the groggy and abnormal ones named in the
            // record, from the monster affect table.
            return SystemDataMgr.Instance.MonsterAffectMgr.Find(name);
        }

        protected override bool CheckIfBackAttackable()
        {
            // Always false, so nothing counts as a back attack against this monster.
            return false;
        }

        public override int GetHostileLayers()
        {
            int layers = 0;

            // Each tribe is hostile to the player and the other two tribes, never to its own
            // layer; an unknown layer gives a mask of 0.
            switch (LayerMask.LayerToName(cachedObject.layer))
            {
                case "nightmare":
                    layers = 1 << LayerMask.NameToLayer("player") | 1 << LayerMask.NameToLayer("fallen") | 1 << LayerMask.NameToLayer("giant");
                    break;
                case "fallen":
                    layers = 1 << LayerMask.NameToLayer("player") | 1 << LayerMask.NameToLayer("nightmare") | 1 << LayerMask.NameToLayer("giant");
                    break;
                case "giant":
                    layers = 1 << LayerMask.NameToLayer("player") | 1 << LayerMask.NameToLayer("nightmare") | 1 << LayerMask.NameToLayer("fallen");
                    break;
                default:
                    Debug.LogError("unknown layer " + LayerMask.LayerToName(cachedObject.layer), this);
                    break;
            }

            return layers;
        }

        public override float GetViewHeight()
        {
            float view_height = base.GetViewHeight();

            if (characterAnimation != null)
            {
                // This is the foot height relative to the transform's y position.
                float foot_height = characterAnimation.GetFootHeight() - cachedTransform.position.y;

                if (foot_height > 0)
                {
                    // Only a foot raised by more than the collider's half-height changes the
                    // result. That case adds the raw GetFootHeight value: with the transform at y
                    // 1, the foot at 3 and extents 1, the relative height 2 exceeds 1, so 3 is
                    // added.
                    if (foot_height > cachedCollider.bounds.extents.y)
                    {
                        view_height += characterAnimation.GetFootHeight();
                    }
                }
                else
                {
                    // A foot at or below the transform lowers the view height, by at most 2: a
                    // base of 1.8 with a relative foot height of -3 clamps to -2 and gives -0.2.
                    if (foot_height < -2.0f)
                    {
                        foot_height = -2.0f;
                    }
                    view_height += foot_height;
                }
            }
            
            return view_height;
        }
	}
}
