using System.Linq;
using UnityEngine;
using Xunit;
using static SA2.Tests.CombatScene;

namespace SA2.Tests
{
    public class CombatTests
    {
        static PlayerController Fresh(string weapon, int item, System.Type anim, params string[] actions)
        {
            Host.Fresh();
            Host.LoadData();
            PlayerPrefab(weapon, anim, actions);
            PlayerController p = Single(item, Vector3.zero).LocalPlayer;
            Assert.True(p != null && UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions.Select(e => e.ToString()).Concat(UnityHost.Log)));
            return p;
        }

        static FindTarget Find()
        {
            return new FindTarget { detectDistance = 20f, saveAs = new NodeCanvas.Framework.BBParameter<GameObject>() };
        }

        // The HUD hands the stick and the pressed command to the player every frame.
        static void Hold(PlayerController p, Vector2 stick, Command cmd, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                p.SetCommand(stick, cmd);
                UnityHost.Frame();
            }
        }

        [Fact]
        public void Stick_input_walks_and_turns_the_player_and_the_camera_follows_and_locks_on()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            Hold(p, Vector2.zero, Command.None, 2);
            Transform cam = p.CameraMan.MainCameraTransform;
            Assert.True(p.CharacterAnimation.IsNeutral());

            Hold(p, new Vector2(1f, 0f), Command.Run, 30);

            Assert.True(p.CachedTransform.position.x > 2f, "moved " + p.CachedTransform.position);
            Assert.Equal(0f, p.CachedTransform.position.y, 2);
            Assert.True(Vector3.Dot(p.CachedTransform.forward, Vector3.right) > 0.9f);
            Assert.True(Vector3.Distance(cam.position, p.CachedTransform.position) < 7f);

            MonsterController m = Monster(10001, p.CachedTransform.position + new Vector3(0f, 0f, 6f), -Vector3.forward);
            p.OnTargeting(true);
            Hold(p, Vector2.zero, Command.None, 10);
            Assert.Same(m, p.TargetController);
            Assert.Equal(CameraMan.LockState.Lock, p.CameraMan.CurLockState);
            Assert.True(Vector3.Dot(cam.forward, Vector3.forward) > 0.8f);
            Assert.True(Vector3.Dot(p.CachedTransform.forward, Vector3.forward) > 0.9f);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData("Blade", 30000, typeof(BladePlayerAnimation))]
        [InlineData("DualBlade", 30700, typeof(DualBladePlayerAnimation))]
        [InlineData("Dual", 30300, typeof(DualPlayerAnimation))]
        [InlineData("Tachi", 30500, typeof(TachiPlayerAnimation))]
        [InlineData("Glaive", 30800, typeof(GlaivePlayerAnimation))]
        [InlineData("Axe", 30900, typeof(AxePlayerAnimation))]
        [InlineData("HandAxe", 31000, typeof(HandAxePlayerAnimation))]
        public void Each_weapons_combo_runs_its_attack_chain_and_its_blows_hurt_the_monster(string weapon, int item, System.Type anim)
        {
            PlayerController p = Fresh(weapon, item, anim);
            MonsterController m = Monster(10003, new Vector3(0f, 0f, 1.6f), -Vector3.forward);
            var combo = new System.Collections.Generic.List<ComboType>();
            p.OnEventSetCombo += (type, cmd) => { combo.Add(type); return false; };
            Hold(p, Vector2.zero, Command.None, 2);

            for (int i = 0; i < 150 && !combo.Contains(ComboType.End); i++)
            {
                Hold(p, Vector2.zero, Command.Attack1, 1);
            }
            Hold(p, Vector2.zero, Command.None, 60);

            Assert.Equal(new[] { ComboType.Start, ComboType.Mid, ComboType.Mid, ComboType.End }, combo);
            Assert.True(m.HP.health < m.HP.maxHealth);
            Assert.True(p.CharacterAnimation.IsNeutral());
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void A_monster_beaten_down_dies_decays_and_hands_its_drop_to_the_gauge()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            MonsterController m = Monster(10001, new Vector3(0f, 0f, 1.6f), -Vector3.forward);
            MonsterBaseController dropped = null;
            m.OnEventDropItem = c => dropped = c;
            for (int i = 0; i < 900 && m.IsAlive; i++)
            {
                Hold(p, Vector2.zero, i % 60 < 50 ? Command.Attack1 : Command.None, 1);
            }
            Assert.False(m.IsAlive);
            Assert.Equal("dead", LayerMask.LayerToName(m.gameObject.layer));
            Assert.True(m.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Die"));

            Hold(p, Vector2.zero, Command.None, 200);
            Assert.Same(m, dropped);
            Assert.False(m.gameObject.activeSelf);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void A_monster_finds_chases_and_attacks_the_player()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            var find = new FindTarget { detectDistance = 15f, refreshTime = 30f };
            find.saveAs = new NodeCanvas.Framework.BBParameter<GameObject> { name = "target" };
            MonsterController m = Monster(10003, new Vector3(0f, 0f, 10f), Vector3.forward,
                find, new Chase { keepDistance = 1f }, new Attack { stateName = "Attack1" });
            Hold(p, Vector2.zero, Command.None, 30);
            Assert.Same(p, m.TargetController);
            Assert.Same(p.gameObject, m.GetComponent<NodeCanvas.Framework.Blackboard>()["target"].value);

            Hold(p, Vector2.zero, Command.None, 120);
            Assert.True(Vector3.Distance(m.CachedTransform.position, p.CachedTransform.position) < 2.5f);
            Assert.True(p.HP.health < p.HP.maxHealth);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void The_player_hit_by_a_boss_loses_hp_until_dead_and_no_longer_moves()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            Monster(10104, new Vector3(0f, 0f, 1.6f), -Vector3.forward, Find(), new Attack { stateName = "Attack1" });
            var seen = new System.Collections.Generic.List<float>();
            p.OnEventDamage += (affect, ability) => seen.Add(affect.GetPhysicalDamage());
            var abnormal = new System.Collections.Generic.List<AbnormalType>();
            p.OnEventSetAbnormalHPGauge = t => abnormal.Add(t);
            for (int i = 0; i < 1800 && p.IsAlive; i++)
            {
                Hold(p, Vector2.zero, Command.None, 1);
            }
            Assert.False(p.IsAlive);
            Assert.Equal(0f, p.HP.NormalizedHP);
            Assert.True(seen.Count > 1 && seen.All(d => d > 0f));
            // Duskwing's blows carry its fire (174 less half for 5000 defence, and 87 fire less a tenth: 165; a critical
            // blow without fire is 113) and its explosion.
            Assert.Contains(seen, d => d >= 165f);
            Assert.Contains(AbnormalType.Explosion, abnormal);
            Assert.True(p.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Die"));
            Assert.True(GameMgr.Instance.IsSuspend());

            Vector3 at = p.CachedTransform.position;
            Hold(p, new Vector2(1f, 0f), Command.Run, 30);
            Assert.Equal(at, p.CachedTransform.position);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData("Dual", 30302, typeof(DualPlayerAnimation), AbnormalType.Stun)]
        [InlineData("Blade", 30002, typeof(BladePlayerAnimation), AbnormalType.Poison)]
        [InlineData("Axe", 30902, typeof(AxePlayerAnimation), AbnormalType.Explosion)]
        [InlineData("Gauntlet", 30102, typeof(BladePlayerAnimation), AbnormalType.Weak)]
        public void A_weapons_abnormal_builds_up_on_the_monster_acts_as_its_affect_says_and_wears_off(string weapon, int item, System.Type anim, AbnormalType type)
        {
            PlayerController p = Fresh(weapon, item, anim);
            MonsterController m = Monster(10003, new Vector3(0f, 0f, 1.6f), -Vector3.forward);
            Abnormal abnormal = m.Status.GetAbnormal(type);
            var gauge = new System.Collections.Generic.List<AbnormalType>();
            m.OnEventSetAbnormalHPGauge = t => gauge.Add(t);
            float attack = m.Ability.AttackPower;
            float hp = 0f;
            for (int i = 0; i < 300 && !gauge.Contains(type); i++)
            {
                hp = m.HP.health;
                Hold(p, Vector2.zero, Command.Attack1, 1);
            }
            float struck = m.HP.health;
            float weakened = m.Ability.AttackPower;
            bool stunned = false;
            for (int i = 0; i < 45; i++)
            {
                Hold(p, Vector2.zero, Command.None, 1);
                stunned |= m.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Stun");
            }
            float before = m.HP.health;
            Hold(p, Vector2.zero, Command.None, 60);
            float loss = before - m.HP.health;
            switch (type)
            {
                case AbnormalType.Stun:
                    Assert.True(stunned);
                    break;
                case AbnormalType.Explosion:
                    Assert.True(hp - struck >= m.HP.maxHealth * 0.2f, hp + " -> " + struck);
                    break;
                case AbnormalType.Poison:
                    Assert.True(loss > 0f && loss % (m.HP.maxHealth * 0.05f) == 0f, "lost " + loss);
                    break;
                case AbnormalType.Weak:
                    Assert.Equal(attack * 0.7f, weakened, 2);
                    break;
            }
            Assert.Contains(type, gauge);
            Hold(p, Vector2.zero, Command.None, 180);
            Assert.False(abnormal.IsActivate);
            Assert.Equal(attack, m.Ability.AttackPower);
            Assert.True(m.CharacterAnimation.IsNeutral());
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData(">Skill2", 6f, 1)]
        [InlineData(">Skill3", 1.6f, 3)]
        [InlineData("Attack4", 2.2f, 2)]
        [InlineData("Roar", 1.6f, 1)]
        public void An_action_flies_or_lands_or_follows_on_or_encloses_and_hits_as_often_as_its_data_says(string action, float distance, int hits)
        {
            bool roar = action == "Roar";
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation), roar ? "Attack1" : action);
            MonsterController m = roar ? Monster(10102, new Vector3(0f, 0f, distance), -Vector3.forward, ">Roar", Find(), new Attack { stateName = "Attack1" })
                : Monster(10003, new Vector3(0f, 0f, distance), -Vector3.forward);
            var damage = new System.Collections.Generic.List<float>();
            m.OnEventDamageGauge = (affect, ability, monster) => damage.Add(((Affect_Damage)affect).GetPhysicalDamage());
            p.OnEventDamage += (affect, ability) => damage.Add(affect.GetPhysicalDamage());
            if (roar)
            {
                Hold(p, Vector2.zero, Command.None, 40);
                Assert.Equal(hits, damage.Count);
                Assert.Equal(p.HP.maxHealth - damage.Sum(), p.HP.health);
                return;
            }
            p.OnTargeting(true);
            Hold(p, Vector2.zero, Command.None, 2);
            Hold(p, Vector2.zero, Command.Attack1, 3);
            Hold(p, Vector2.zero, Command.None, 90);
            Assert.Equal(hits, damage.Count);
            Assert.Equal(m.HP.maxHealth - damage.Sum(), m.HP.health);
            Assert.Empty(UnityHost.Exceptions);
        }

        static System.Collections.Generic.List<string> Watch(PlayerController p, Command cmd, int frames, params string[] states)
        {
            var seen = new System.Collections.Generic.List<string>();
            for (int i = 0; i < frames; i++)
            {
                Hold(p, Vector2.zero, cmd, 1);
                AnimatorStateInfo info = p.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0);
                seen.AddRange(states.Where(s => info.IsName(s) && !seen.Contains(s)));
            }
            return seen;
        }

        [Theory]
        [InlineData(false, "Parry_Attack")]
        [InlineData(true, "Defense.Defense0")]
        public void Guard_parries_a_blow_as_it_starts_knocking_the_attacker_back_and_blocks_it_once_held_while_an_open_player_is_hurt(bool held, string state)
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            if (held)
            {
                Watch(p, Command.Guard, 20);
            }
            MonsterController m = Monster(10003, new Vector3(0f, 0f, 1.6f), -Vector3.forward, Find(), new Attack { stateName = "Attack1" });
            bool pushed = false;
            m.OnEventDamageGauge = (affect, ability, monster) => pushed |= m.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Hit.Hit2");

            var seen = Watch(p, Command.Guard, 30, "Parry_Attack", "Defense.Defense0");
            Assert.Equal(new[] { state }, seen);
            Assert.Equal(p.HP.maxHealth, p.HP.health);
            Assert.Equal(!held, pushed);

            Watch(p, Command.None, 60);
            Assert.True(p.HP.health < p.HP.maxHealth);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void An_evade_steps_back_and_a_potion_heals_through_its_orbs()
        {
            Host.Fresh();
            Host.LoadData();
            Orbs();
            PlayerPrefab<BladePlayerAnimation>("Blade");
            SinglePlayMgr gm = Single(30000, Vector3.zero);
            PlayerController p = gm.LocalPlayer;
            Hold(p, Vector2.zero, Command.None, 2);

            var seen = Watch(p, Command.Evade, 3, "Evade.BackStep");
            Watch(p, Command.None, 37);
            Assert.Equal(new[] { "Evade.BackStep" }, seen);
            Assert.True(p.CachedTransform.position.z < -3f, "at " + p.CachedTransform.position);

            p.HP.SetHealth(p.HP.maxHealth / 4f);
            int potions = gm.TotalPotionCount;
            seen = Watch(p, Command.UsePotion, 5, "UsePotion");
            Watch(p, Command.None, 150);
            Assert.Equal(new[] { "UsePotion" }, seen);
            Assert.Equal(potions - 1, gm.TotalPotionCount);
            Assert.Equal(1f, p.HP.NormalizedHP, 3);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData("Attack1", false, 10003, 34f, 45f, 5f, 25f)]
        [InlineData("Attack3", false, 10003, 52f, 67f, 5f, 35f)]
        [InlineData("Attack1", true, 10003, 52f, 67f, 10f, 75f)]
        [InlineData("Attack1", false, 10103, 26f, 34f, 5f, 25f)]
        public void A_blow_deals_attack_times_rate_less_the_defense_and_30_percent_more_if_critical_and_half_again_in_a_super_combo(string action, bool super, int monster, float damage, float critical, float rage, float stability)
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation), action);
            // Brute's defence 1300 takes 13% off, Ironhide's 3300 a third; the blade's 500 is a 5% critical chance.
            MonsterController m = Monster(monster, new Vector3(0f, 0f, 1.6f), -Vector3.forward);
            bool crit = false;
            float force = 0f;
            m.OnEventDamageGauge = (affect, ability, mc) =>
            {
                crit = ((Affect_Damage)affect).IsCritical();
                force = ((Affect_Damage)affect).GetStabilityDamage();
            };
            p.OnEventSetCombo += (type, cmd) => super;
            Hold(p, Vector2.zero, Command.None, 90);
            float gauge = p.Status.NormalizeSuperCombo;
            Hold(p, Vector2.zero, Command.Attack1, 3);
            Hold(p, Vector2.zero, Command.None, 12);
            Assert.True(super ? p.Status.NormalizeSuperCombo == 0f : p.Status.NormalizeSuperCombo > gauge);
            Assert.Equal(m.HP.maxHealth - (crit ? critical : damage), m.HP.health);
            Assert.Equal(rage, p.Rage.rage);
            Assert.Equal(stability, force);
        }

        [Fact]
        public void The_players_stats_sum_the_equipment_on_the_level_row()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            SDataPlayer row = SystemDataMgr.Instance.PlayerMgr.Find(1);
            Assert.Equal(40f, p.Ability.AttackPower);
            Assert.Equal((18f + 19f + 20f + 21f + 22f) * 50f, p.Ability.DefensePower);
            Assert.Equal(row.Max_HP * (1f + 5 * 1000 * 0.0001f), p.HP.maxHealth, 3);
            Assert.Equal(p.HP.maxHealth, p.HP.health);
            Assert.Equal(10f + row.Stability, p.Status.MaxStability);
            Assert.Equal(5f + row.Force, p.Ability.Force);
        }

        [Theory]
        [InlineData(0, 0, 40f, 500f, 40f)]
        [InlineData(5, 1, 44f, 550f, 45.32f)]
        [InlineData(10, 20, 48f, 600f, 76.8f)]
        public void An_items_grade_adds_two_percent_a_grade_rounded_up_and_a_passive_skill_its_level_value(int grade, int passive, float attack, float critical, float power)
        {
            Host.Fresh();
            Host.LoadData();
            var saved = Player.Instance.DicPassive;
            Player.Instance.DicPassive = new System.Collections.Generic.Dictionary<SkillType, int> { { SkillType.AddAttackPower, passive } };
            try
            {
                Ability a = AbilityCalculator.GetAbility(new System.Collections.Generic.List<InventoryData> { new InventoryData { item_index = 30000, item_grade = grade } });
                Assert.Equal(attack, a.AttackPower);
                Assert.Equal(critical, (float)a.CriticalRate);
                Assert.Equal(power, AbilityCalculator.GetAttackPower(a), 3);
            }
            finally
            {
                Player.Instance.DicPassive = saved;
            }
        }

        [Fact]
        public void A_companion_spawns_with_the_level_dressed_from_its_npc_row_and_fights_the_players_foes()
        {
            Host.Fresh();
            Host.LoadData();
            PlayerPrefab<BladePlayerAnimation>("Blade");
            PlayerController p = Single(30000, Vector3.zero, () => Host.Place<CompanionSpawner>("Companion", s =>
            {
                s.comradeIndex = 9001;
                s.transform.position = new Vector3(3f, 0f, 0f);
                s.prefab = CharacterPrefab<ComradeController, ComradeAnimation>("Aldric", "Attack1",
                    new NodeCanvas.Framework.Task[] { Find(), new Chase { keepDistance = 1f }, new Attack { stateName = "Attack1" } });
            })).LocalPlayer;
            var comrade = Object.FindObjectOfType<ComradeController>();
            Assert.True(comrade.Friendly && comrade.IsAlive);
            Assert.Equal("player", LayerMask.LayerToName(comrade.gameObject.layer));
            Assert.Equal(AbilityCalculator.GetMaxHP(SystemDataMgr.Instance.PlayerMgr.Find(5), comrade.Ability), comrade.HP.maxHealth);

            MonsterController m = Monster(10001, new Vector3(3f, 0f, 10f), -Vector3.forward);
            Hold(p, Vector2.zero, Command.None, 150);
            Assert.Same(m, comrade.TargetController);
            Assert.True(Vector3.Distance(comrade.CachedTransform.position, m.CachedTransform.position) < 2.5f);
            Assert.True(m.HP.health < m.HP.maxHealth);
            Assert.Equal(p.HP.maxHealth, p.HP.health);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void The_spawner_dresses_the_body_weapon_in_hand_and_armour_skinned_to_its_bones()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            Transform hand = Util.FindRecursively(p.CachedTransform, "Weapon_R");
            Assert.Equal("Blade_01_Mesh(Clone)", hand.GetChild(0).name);
            Assert.True(hand.GetChild(0).gameObject.activeInHierarchy);
            SkinnedMeshRenderer[] skins = p.GetComponentsInChildren<SkinnedMeshRenderer>();
            Assert.Equal(new[] { "Guardian_Upper", "Guardian_Lower", "Guardian_Head", "Guardian_Gloves", "Guardian_Boots" }, skins.Select(r => r.name));
            Transform spine = Util.FindRecursively(p.CachedTransform, "Bip001 Spine");
            Assert.All(skins, r => Assert.Same(spine, Assert.Single(r.bones)));
            Assert.All(skins, r => Assert.Same(p.CachedTransform, r.transform.parent));
        }

        [Fact]
        public void A_groggy_boss_shows_its_weak_point_and_the_picked_part_attack_holds_hits_and_breaks_it()
        {
            PlayerController p = Fresh("Tachi", 30502, typeof(TachiPlayerAnimation));
            var boss = (BossController)Monster(10101, new Vector3(0f, 0f, 1.6f), -Vector3.forward, BossPrefab("Gravemaw"));
            Picker picked = null;
            GameMgr.Instance.OnEventEnterPicker = picker => picked = picker;
            for (int i = 0; i < 3000 && picked == null; i++)
            {
                Hold(p, Vector2.zero, i % 60 < 50 ? Command.Attack1 : Command.None, 1);
            }
            Assert.True(boss.Status.IsGroggy);
            Assert.True(boss.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Groggy"));
            BreakablePart weak = boss.Status.GetBreakablePart(BreakParts.Weakness);
            Assert.True(weak.IsOn);

            Hold(p, Vector2.zero, Command.None, 1);
            picked.OnTriggerHit();
            Assert.Same(weak, p.PartAttackTo);
            Assert.True(boss.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Part_Hold"));
            float hp = boss.HP.health;
            bool hit = false;
            for (int i = 0; i < 40; i++)
            {
                Hold(p, Vector2.zero, Command.None, 1);
                hit |= boss.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Part_Hit");
            }
            Assert.True(hit);
            Assert.False(p.IsPartAttacking || boss.IsPartAttacking || boss.Status.IsGroggy || weak.IsOn);
            Assert.Equal(hp - boss.HP.maxHealth * 0.1f, boss.HP.health, 0);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void A_groggy_monster_comes_round_when_its_groggy_ends_and_builds_it_up_again()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            MonsterController m = Monster(10003, new Vector3(0f, 0f, 1.6f), -Vector3.forward);
            for (int i = 0; i < 900 && !m.Status.IsGroggy; i++)
            {
                Hold(p, Vector2.zero, i % 60 < 50 ? Command.Attack1 : Command.None, 1);
            }
            Assert.True(m.Status.IsGroggy);
            Hold(p, Vector2.zero, Command.None, 150);
            Assert.False(m.Status.IsGroggy);
            Assert.True(m.CharacterAnimation.IsNeutral());

            for (int i = 0; i < 60 && m.Status.NormalizeGroggy == 0f; i++)
            {
                Hold(p, Vector2.zero, Command.Attack1, 1);
            }
            Assert.True(m.Status.NormalizeGroggy > 0f);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData("PowerUp", 48f, 40f, 16f)]
        [InlineData("DefenseUp", 6000f, 5000f, 16f)]
        [InlineData("Invincible", 1f, 0f, 1.5f)]
        public void A_buff_the_player_casts_on_itself_raises_its_stat_for_the_hold_time(string action, float during, float after, float hold)
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation), ">" + action);
            System.Func<float> stat = () => action == "PowerUp" ? p.Ability.AttackPower : action == "DefenseUp" ? p.Ability.DefensePower : p.HP.IsInvincible ? 1f : 0f;
            Hold(p, Vector2.zero, Command.None, 2);
            Assert.Equal(after, stat());
            Hold(p, Vector2.zero, Command.Attack1, 3);
            Hold(p, Vector2.zero, Command.None, 10);
            Assert.Equal(during, stat());
            UnityHost.RunSeconds(hold);
            Assert.Equal(after, stat());
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void A_monster_whose_clip_kills_itself_dies_without_damage_and_ends()
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            MonsterController m = Monster(10004, new Vector3(0f, 0f, 4f), -Vector3.forward, "!KillMySelf", Find(), new Attack { stateName = "Attack1" });
            bool ended = false;
            m.OnEventDropItem = c => ended = true;
            Hold(p, Vector2.zero, Command.None, 40);
            Assert.False(m.IsAlive);
            Assert.Equal(0f, m.HP.health);
            Assert.True(m.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Die"));
            Hold(p, Vector2.zero, Command.None, 150);
            Assert.True(ended);
            Assert.Equal(p.HP.maxHealth, p.HP.health);
            Assert.Empty(UnityHost.Exceptions);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_monster_wanders_around_its_target_at_its_distance_or_evades_away_from_it(bool evade)
        {
            PlayerController p = Fresh("Blade", 30000, typeof(BladePlayerAnimation));
            NodeCanvas.Framework.Task move = evade ? new Evade { evadeDirection = Direction.Back }
                : new Wander { keepDistance = 4f, wanderDir = Wander.WanderDir.Left, minHoldTime = 9, maxHoldTime = 9 };
            MonsterController m = Monster(10001, new Vector3(0f, 0f, 4f), -Vector3.forward, Find(), move);
            bool stepped = false;
            float side = 0f, far = 0f;
            for (int i = 0; i < 45; i++)
            {
                Hold(p, Vector2.zero, Command.None, 1);
                stepped |= m.CharacterAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("Evade.BackStep");
                side = Mathf.Max(side, Mathf.Abs(m.CachedTransform.position.x));
                far = Mathf.Max(far, Mathf.Abs(m.CachedTransform.position.magnitude - 4f));
            }
            Vector3 at = m.CachedTransform.position;
            Assert.Equal(evade, stepped);
            if (evade)
            {
                Assert.True(at.z > 8f && Mathf.Abs(at.x) < 0.1f, "at " + at);
            }
            else
            {
                Assert.True(side > 1f && far < 0.5f, side + " " + far);
            }
            Assert.Empty(UnityHost.Exceptions);
        }
    }
}
