/*
 * Combines item, NPC skill and player passive data into one pooled Ability total, then turns that
 * total into final combat stats. GetAbility takes an Ability from a static pool and adds in each
 * inventory item's grade-scaled ability; each temporary item Ability goes back to the pool right
 * after it is added. It then adds either the NPC's skill values or, by default, the current
 * player's passive skill values. The stat getters read that total and scale base values by skill
 * values expressed in units of 1/10000. The caller owns the returned Ability and can hand it back
 * with RefundAbilityVariable.
 */
using System.Collections;
using System.Collections.Generic;

namespace SA2
{
    public class AbilityCalculator
    {

        #region ability variable 재활용

        /// <summary>
        /// Shared by all callers. Instances return here cleared by RefundAbilityVariable and are
        /// handed out again by GetAbilityVariable, so an Ability must not be used after it has been
        /// refunded.
        /// </summary>
        private static Queue<Ability> ability_pool = new Queue<Ability>();

        #endregion

        /// <summary>
        /// Bonus fraction per item grade point. Grade 5 gives 0.02 * 5 = 0.1, and that value is
        /// passed to Ability.Init as the scaling argument.
        /// </summary>
        const float grade_per = 0.02f;

        #region 소지 Item 능력치 계산

        public AbilityCalculator()
        {
        }

        #region Ability

        /// <summary>
        /// Reuses a pooled Ability when one is queued and otherwise allocates a new one; pooled
        /// instances were already cleared on refund.
        /// </summary>
        public static Ability GetAbilityVariable()
        {
            if (ability_pool.Count > 0)
                return ability_pool.Dequeue();
            return new Ability();
        }

        /// <summary>
        /// Null is ignored. Clearing before enqueueing means the next caller of GetAbilityVariable
        /// starts from empty values.
        /// </summary>
        public static void RefundAbilityVariable(Ability ability)
        {
            if (ability != null)
            {
                ability.Clear();
                ability_pool.Enqueue(ability);
            }
        }

        /// <summary>
        /// Builds an NPC total by summing the graded abilities of all items, then adding each NPC
        /// skill's value into SkillValues at the index of its SkillType. With no items and no
        /// skills the result stays empty. A skill type string that matches no SkillType name makes
        /// Enum.Parse throw.
        /// </summary>
        public static Ability GetAbility(List<InventoryData> items, SDataNPC data)
        {
            Ability ability = GetAbilityVariable();
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                InventoryData item = items[i];
                Ability item_ability = GetItemAbility(item);
                ability.Add(item_ability);
                // The refund has to come after Add, because refunding clears the item Ability.
                RefundAbilityVariable(item_ability);
            }

            if (data != null && data.Skills != null)
            {
                for (int i = 0; i < data.Skills.skills.Count; ++i)
                {
                    SkillType type = (SkillType)System.Enum.Parse(typeof(SkillType), data.Skills.skills[i].type);
                    ability.SkillValues[(int)type] += data.Skills.skills[i].value;
                }
            }

            return ability;
        }

        /// <summary>
        /// Uses the same item summing as the NPC overload, but by default adds the passive skill
        /// values of Player.Instance instead; passing false returns the items-only total.
        /// </summary>
        public static Ability GetAbility(List<InventoryData> items, bool passive = true)
        {
            Ability ability = GetAbilityVariable();
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                InventoryData item = items[i];
                Ability item_ability = GetItemAbility(item);
                ability.Add(item_ability);
                RefundAbilityVariable(item_ability);
            }
            if (passive == true)
                GetPassiveAbilityPoint(Player.Instance, ability);

            return ability;
        }

        /// <summary>
        /// Copies the item's ability data without any grade scaling. An item with no Ability data
        /// yields an empty Ability.
        /// </summary>
        public static Ability GetItemAbility(SDataItem item)
        {
            Ability ability = GetAbilityVariable();
            if (item.Ability != null)
                ability.Init(item.Ability);
            return ability;
        }

        

        /// <summary>
        /// Looks up the item data by index and applies the grade bonus with add_grade added to the
        /// item's own grade. For example, grade 3 plus 2 gives 0.02 * 5 = 0.1.
        /// </summary>
        public static Ability GetItemAbility(InventoryData item, int add_grade)
        {
            Ability ability = GetAbilityVariable();
            SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);
            if (item_data.Ability != null)
            {
                float per = grade_per * (item.item_grade + add_grade);
                ability.Init(item_data.Ability, per);
            }

            return ability;
        }

        /// <summary>
        /// Behaves like the add_grade overload with add_grade 0. This is the version GetAbility
        /// uses for each inventory item.
        /// </summary>
        public static Ability GetItemAbility(InventoryData item)
        {
            Ability ability = GetAbilityVariable();
            SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);
            if (item_data.Ability != null)
            {
                float per = grade_per * (item.item_grade);
                ability.Init(item_data.Ability, per);
            }
            return ability;
        }

        public static Ability GetSkillAbility(SDataSkill skill, int point)
        {
            return null;
        }

        private static Ability GetSkillsAbility(Dictionary<SkillType, int> skills_point)
        {
            Ability ability = GetAbilityVariable();
            return ability;
        }

        public static void GetSkillPoint(SDataItem item, ref Dictionary<SkillType, int> skills_point)
        {
        }
        /// <summary>
        /// Adds into the given ability in place. Each passive entry counts only if its key is not
        /// SkillType.None and its value is nonzero. The value is a skill id looked up in
        /// PlayerSkillMgr, and only that skill's SkillValues entry at the key's index is added.
        /// Unknown ids are skipped, and a null DicPassive adds nothing.
        /// </summary>
        public static void GetPassiveAbilityPoint(Player player, Ability ability)
        {
            if (player.DicPassive == null)
                return;
            SDataSkill iter;
            foreach (var current in player.DicPassive)
            {
                if (current.Key != SkillType.None)
                {

                    if (current.Value != 0)
                    {
                        iter = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(current.Value);
                        if (iter != null)
                        {
                            int valueIndex;
                            valueIndex = (int)current.Key;
                            ability.SkillValues[valueIndex] += iter.Ability.SkillValues[valueIndex];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves the inventory entry to its item data and forwards the call to the SDataItem
        /// overload.
        /// </summary>
        public static void GetSkillPoint(InventoryData item, ref Dictionary<SkillType, int> skills_point)
        {
            SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);
            GetSkillPoint(item_data, ref skills_point);
        }
        #endregion


        /// <summary>
        /// Skill values act as 1/10000 fractions here. An AddMaxHP value of 500 gives Max_HP * (1 +
        /// 500 * 0.0001) = Max_HP * 1.05.
        /// </summary>
        public static float GetMaxHP(SDataPlayer player, Ability ability)
        {
            return player.Max_HP * (1.0f + ability.GetSkillValue(SkillType.AddMaxHP) * 0.0001f);
        }

        public static float GetAttackPower(Ability ability)
        {
            return ability.AttackPower * (1.0f + ability.GetSkillValue(SkillType.AddAttackPower) * 0.0001f);
        }

        public static float GetElementPower(Ability ability)
        {
            return ability.ElementPower * (1.0f + ability.GetSkillValue(SkillType.AddElementPower) * 0.0001f);
        }

        public static float GetAbnormalPower(Ability ability)
        {
            return ability.AbnormalPower * (1.0f + ability.GetSkillValue(SkillType.AddAbnormalPower) * 0.0001f);
        }

        /// <summary>
        /// Unlike the multiplier stats, the AddCriticalRate value is added as a flat amount after
        /// being truncated to int.
        /// </summary>
        public static int GetCriticalRate(Ability ability)
        {
            return ability.CriticalRate + (int)ability.GetSkillValue(SkillType.AddCriticalRate);
        }

        /// <summary>
        /// Force, and Stability below, add the level's base value to the item total without any
        /// skill scaling.
        /// </summary>
        public static float GetForce(SDataPlayer player, Ability ability)
        {
            return player.Force + ability.Force;
        }

        public static float GetStability(SDataPlayer player, Ability ability)
        {
            return player.Stability + ability.Stability;
        }

        public static float GetDefensePower(Ability ability)
        {
            return ability.DefensePower * (1.0f + ability.GetSkillValue(SkillType.AddDefensePower) * 0.0001f);
        }

        /// <summary>
        /// Every listed element is scaled by the same AddElementResist value. Any other ElementType
        /// returns 0.
        /// </summary>
        public static float GetElementResist(ElementType type, Ability ability)
        {
            float value = 0.0f;

            switch (type)
            {
                case ElementType.Fire:
                    value = ability.FireResist * (1.0f + ability.GetSkillValue(SkillType.AddElementResist) * 0.0001f);
                    break;

                case ElementType.Wind:
                    value = ability.WindResist * (1.0f + ability.GetSkillValue(SkillType.AddElementResist) * 0.0001f);
                    break;

                case ElementType.Electronic:
                    value = ability.ElectronicResist * (1.0f + ability.GetSkillValue(SkillType.AddElementResist) * 0.0001f);
                    break;

                case ElementType.Darkness:
                    value = ability.DarknessResist * (1.0f + ability.GetSkillValue(SkillType.AddElementResist) * 0.0001f);
                    break;
            }

            return value;
        }

        /// <summary>
        /// Starts from the AddAbnormalImmune value as a fraction (2000 gives 0.2). It then
        /// multiplies that by the current player level's resistance for the given type, so 0.2 *
        /// 0.5 = 0.1. If no player data exists for the level, or the type is not listed, the
        /// unscaled fraction is returned.
        /// </summary>
        public static float GetAbnormalImmune(AbnormalType type, Ability ability)
        {
            float value = ability.GetSkillValue(SkillType.AddAbnormalImmune) * 0.0001f;

            SDataPlayer player_data = SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);

            if (player_data == null)
                return value;

            switch (type)
            {
                case AbnormalType.Stun:
                    value *= player_data.StunResist;
                    break;

                case AbnormalType.Explosion:
                    value *= player_data.ExplosionResist;
                    break;

                case AbnormalType.Poison:
                    value *= player_data.PoisonResist;
                    break;

                case AbnormalType.Weak:
                    value *= player_data.WeakResist;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Returns the Berserker skill value as a fraction, so 2500 gives 0.25.
        /// </summary>
        public static float GetBerserker(Ability ability)
        {
            return ability.GetSkillValue(SkillType.Berserker) * 0.0001f;
        }
        #endregion
    }
}
