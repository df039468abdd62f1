using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;
using Xunit;
using static SA2.Tests.CombatScene;

namespace SA2.Tests
{
    public class ActionTests
    {
        static PlayerController Fresh(Vector3 at = default)
        {
            Host.Fresh();
            Host.LoadData();
            PlayerPrefab<BladePlayerAnimation>("Blade");
            PlayerController p = Single(30000, at).LocalPlayer;
            Assert.True(p != null && UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions.Select(e => e.ToString()).Concat(UnityHost.Log)));
            return p;
        }

        static FindTarget Find()
        {
            return new FindTarget { detectDistance = 20f, saveAs = new BBParameter<GameObject>() };
        }

        static void Run(PlayerController p, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                p.SetCommand(Vector2.zero, Command.None);
                UnityHost.Frame();
            }
        }

        // The Sprite's clip fires the action (">Name": PlayAction; else a body action started and ended by the clip)
        // at a player standing off its line: a throw is launched at it, a homing shot steers to it, a gesture pulses while
        // the clip holds it and a direct action lands on its target at any range.
        [Theory]
        [InlineData(">Toss", 2f, 6f, 30, 1)]
        [InlineData(">Wisp", 0.8f, 4.2f, 30, 1)]
        [InlineData("Breath", 0f, 1.6f, 30, 2)]
        [InlineData(">Curse", 3f, 12f, 30, 1)]
        public void A_monsters_action_reaches_the_player_and_applies_its_affect_as_often_as_its_data_says(string action, float x, float z, int frames, int hits)
        {
            PlayerController p = Fresh();
            Monster(10004, new Vector3(x, 0f, z), -Vector3.forward, action, Find(), new Attack { stateName = "Attack1" });
            var damage = new List<float>();
            int struck = 0;
            // The Sprite's blows also poison the player: its ticks hurt too but are not the action's hits.
            p.OnEventDamage += (affect, ability) =>
            {
                damage.Add(affect.GetPhysicalDamage());
                struck += affect.GetAffectType() == AffectType.Damage ? 1 : 0;
            };
            Run(p, frames);
            Assert.Equal(hits, struck);
            Assert.True(damage.All(d => d > 0f));
            Assert.Equal(p.HP.maxHealth - damage.Sum(), p.HP.health, 3);
            Assert.Empty(UnityHost.Exceptions);
        }

        // A sticky action that pulses over its hold time rides on its caster; an instant one is left where it was cast.
        [Theory]
        [InlineData(10004, "Breath", true)]
        [InlineData(10102, ">Roar", false)]
        public void A_sticky_action_stays_on_its_caster_only_while_it_pulses(int monster, string action, bool attached)
        {
            PlayerController p = Fresh();
            Monster(monster, new Vector3(0f, 0f, 1.6f), -Vector3.forward, action, Find(), new Attack { stateName = "Attack1" });
            var parents = new List<bool>();
            for (int i = 0; i < 25; i++)
            {
                Run(p, 1);
                parents.AddRange(Object.FindObjectsOfType<StickyAction>().Select(a => a.transform.parent != null));
            }
            Assert.NotEmpty(parents);
            Assert.All(parents, on => Assert.Equal(attached, on));
            Assert.True(p.HP.health < p.HP.maxHealth);
        }

        // A throw passes a player who cannot be hurt, flies on in a straight line (its projectile turns gravity
        // off) and ends a second after the flight time its arc was worked out for.
        [Fact]
        public void A_throw_that_hits_nobody_flies_on_and_ends_on_its_timer()
        {
            PlayerController p = Fresh();
            Monster(10004, new Vector3(0f, 0f, 6f), -Vector3.forward, ">Toss", Find(), new Attack { stateName = "Attack1" });
            p.HP.Invincible(10f);
            var life = new List<Vector3>();
            ThrowAction toss = null;
            for (int i = 0; i < 75 && (toss == null) == (life.Count == 0); i++)
            {
                Run(p, 1);
                toss = toss ?? Object.FindObjectOfType<ThrowAction>();
                if (toss != null)
                {
                    life.Add(toss.transform.position);
                }
            }
            Assert.Equal(p.HP.maxHealth, p.HP.health);
            Assert.InRange(life.Count / 30f, 1.5f, 1.8f);
            Assert.True(life.Last().z < -3f && life.Last().y > life.First().y, "at " + life.Last());
            Assert.Empty(UnityHost.Exceptions);
        }

        // The tree turns to play Neutral at a run and then to Idle only while the player stands within the angle
        // window, measured clockwise from the monster's forward.
        [Theory]
        [InlineData(-2f, 0f, 90f, true)]
        [InlineData(2f, 0f, 90f, false)]
        [InlineData(2f, 270f, 360f, true)]
        public void The_tree_checks_the_targets_angle_then_plays_neutral_at_a_run_and_idles_down(float x, float min, float max, bool within)
        {
            PlayerController p = Fresh(new Vector3(x, 0f, 0f));
            MonsterController m = Monster(10001, new Vector3(0f, 0f, 5f), -Vector3.forward,
                Find(), new CheckTargetWithinAngle { minAngle = min, maxAngle = max }, new PlayNeutral { moveType = PlayNeutral.MoveType.Run }, new Idle());
            Animator anim = m.CharacterAnimation.animator;
            bool ran = false, idled = false;
            for (int i = 0; i < 30; i++)
            {
                Run(p, 1);
                ran |= anim.GetFloat("Speed") > 1.5f && Mathf.Abs(anim.GetFloat("Speed") - 2f * anim.GetFloat("RunSpeed")) < 1e-4f;
                idled |= ran && anim.GetFloat("Speed") == 0f && anim.GetFloat("RunSpeed") == 0f;
            }
            Assert.Equal(within, ran);
            Assert.Equal(within, idled);
            Assert.True(m.CharacterAnimation.IsNeutral());
            Assert.Empty(UnityHost.Exceptions);
        }
    }
}
