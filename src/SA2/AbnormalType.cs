/*
 * Defines the integer-backed enumerations shared across the SA2 namespace, covering combat actions
 * and effects, commands, items and slots, quests, shops, popups, languages and settings. Many
 * reserve None = -1 as a value outside the real range, so the first real member stays at 0.
 * Several end with Max or MAX, which then equals the count of real members when the numbering runs
 * without gaps. Some enums jump to explicit values to group members into numeric bands, so their
 * values have gaps and a trailing Max there is not a member count.
 */
using System;
namespace SA2
{
	public enum AbnormalType
	{
		/// <summary>
		/// None = -1 keeps Stun at 0, so Max equals 4, the number of real abnormal types.
		/// </summary>
		None = -1,
		Stun,
		Explosion,
		Poison,
		Weak,
		Max
	}
}
namespace SA2
{
	public enum AchievementCategory
	{
		None,
		EVENT,
		DAILY,
		BATTLEPERMANENT,
		CAMPPERMANENT,
		MODEPERMANENT,
		SUBQUEST
	}
}
namespace SA2
{
	public enum ActionType
	{
		None = -1,
		Body,
		Shot,
		Throw,
		Homming,
		Hit,
		Direct,
		Back,
		/// <summary>
		/// Floor restarts numbering at 10, leaving 7 to 9 unused after Back at 6; Gesture is then
		/// 11, Enclose 12 and SuddenDeath 13.
		/// </summary>
		Floor = 10,
		Gesture,
		Enclose,
		SuddenDeath
	}
}
namespace SA2
{
	public enum AffectType
	{
		None = -1,
		Damage,
		Invincible,
		Groggy,
		Stun,
		Weak,
		Poison,
		Explosion,
		SuddenDeath,
		PowerUp,
		DefenseUp,
		HPRecover,
		Parry
	}
}
namespace SA2
{
	public enum BreakParts
	{
		None,
		Weakness,
		Fatal1,
		Fatal2
	}
}
namespace SA2
{
	public enum CameraType
	{
		Normal,
		Far,
		Third
	}
}
namespace SA2
{
	public enum ComboType
	{
		Start,
		Mid,
		End
	}
}
namespace SA2
{
	public enum Command
	{
		None = -1,
		Run,
		/// <summary>
		/// Commands sit in numeric bands: Run 0, Evade 10 through RightStep 14, Guard 50, Attack1
		/// and Attack2 at 100 and 101, Skill1 to Skill6 at 300 to 305, and UsePotion 500.
		/// </summary>
		Evade = 10,
		ForwardStep,
		BackStep,
		LeftStep,
		RightStep,
		Guard = 50,
		Attack1 = 100,
		Attack2,
		Skill1 = 300,
		Skill2,
		Skill3,
		Skill4,
		Skill5,
		Skill6,
		UsePotion = 500
	}
}
namespace SA2
{
	[Serializable]
	public enum ContentType
	{
		None = -1,
		Menu,
		Quest,
		Slot,
		Market,
		MAX
	}
}
namespace SA2
{
	public enum DestructionType
	{
		None = -1,
		Normal,
		Cut,
		Blast,
		Slash
	}
}
namespace SA2
{
	public enum Direction
	{
		None,
		Forward,
		Back,
		Left,
		Right
	}
}
namespace SA2
{
	public enum ElementType
	{
		None = -1,
		Fire,
		Wind,
		Electronic,
		Darkness,
		Max
	}
}
namespace SA2
{
	public enum GameLanguage
	{
		EN,
		KR,
		JP,
		DE,
		ES,
		FR,
		IT,
		BR,
		RU,
		TH,
		VN,
		CS,
		CT,
		/// <summary>
		/// EN starts at 0, so MAX is 13, the number of languages listed before it.
		/// </summary>
		MAX
	}
}
namespace SA2
{
	public enum GraphicsLevel
	{
		None,
		Low,
		Mid,
		High
	}
}
namespace SA2
{
	public enum InvenState
	{
		Checked,
		New,
		Equipped
	}
}
namespace SA2
{
	public enum ItemCategory
	{
		None = -1,
		Weapon,
		Armor,
		Shard,
		Consumable,
		Accessory,
		Expendable,
		Currency,
		InApp
	}
}
namespace SA2
{
	[Serializable]
	public enum ItemSlot
	{
		None = -1,
		Weapons,
		Head,
		Upper,
		Lower,
		Gloves,
		Boots,
		Consumable,
		Shard,
		Necklace,
		Ring,
		Bracelet,
		Cape,
		/// <summary>
		/// SlotShard1 jumps to 100 after Cape at 11, so SlotShard12 is 111 and Max is 112, which is
		/// not a count of slots.
		/// </summary>
		SlotShard1 = 100,
		SlotShard2,
		SlotShard3,
		SlotShard4,
		SlotShard5,
		SlotShard6,
		SlotShard7,
		SlotShard8,
		SlotShard9,
		SlotShard10,
		SlotShard11,
		SlotShard12,
		Max
	}
}
namespace SA2
{
	[Serializable]
	public enum LocalizeType
	{
		Name,
		Contents,
		ToolTip
	}
}
namespace SA2
{
	public enum LoginMethod
	{
		None,
		SNS,
		Device,
		Dev_Key
	}
}
namespace SA2
{
	public enum MonsterType
	{
		None = -1,
		Normal,
		SemiBoss,
		Boss,
		Elite
	}
}
namespace SA2
{
	public enum NetworkErrorCode
	{
		None = -1,
		/// <summary>
		/// Error1 starts at 50, so the codes run from 50 for Error1 to 56 for Error7.
		/// </summary>
		Error1 = 50,
		Error2,
		Error3,
		Error4,
		Error5,
		Error6,
		Error7
	}
}
namespace SA2
{
	public enum PopupType
	{
		INFO = 1000,
		ONE,
		TWO,
		CLOSE,
		WAITFORSERVER,
		WAITFORSERVERINGAME,
		PREMIUMSHOP,
		LEVELUP,
		USEGOLDGEM,
		/// <summary>
		/// PROLOGUE opens a second band at 1100; the first band runs from INFO at 1000 to
		/// USEGOLDGEM at 1008.
		/// </summary>
		PROLOGUE = 1100,
		PROLOGUEEND,
		EPISODE,
		REVIVE,
		QUESTSUCCESS,
		QUESTFAIL,
		SALVATIONSUCCESS,
		SALVATIONFAIL,
		CRACKSUCCESS,
		CRACKFAIL,
		BLOODMEMORYSUCCESS,
		BLOODMEMORYFAIL = 11111,
		WORLDBOSSSUCCESS = 1112,
		WORLDBOSSFAIL,
		PLUNDERSUCCESS,
		PLUNDERFAIL,
		DUNGEONSUCCESS,
		DUNGEONFAIL,
		DUNGEONREVIVE,
		PVPROUNDEND,
		PVPEND,
		PVPWAIT
	}
}
namespace SA2
{
	[Serializable]
	public enum QuestRank
	{
		None = -1,
		One,
		Two,
		Three,
		/// <summary>
		/// With One at 0, MAX is 3, the number of real ranks.
		/// </summary>
		MAX
	}
}
namespace SA2
{
	public enum RecipeType
	{
		Item,
		Box,
		Group
	}
}
namespace SA2
{
	[Serializable]
	public enum ShopType
	{
		None = -1,
		Equipment,
		Boss,
		Consumable,
		InApp,
		MAX
	}
}
namespace SA2
{
	public enum SkillCategory
	{
		Skill,
		Buff
	}
}
namespace SA2
{
	public enum SkillType
	{
		None = -1,
		AddMaxHP,
		AddAttackPower,
		AddDefensePower,
		AddCriticalRate,
		AddElementPower,
		AddElementResist,
		AddAbnormalPower,
		AddAbnormalImmune,
		UpgradeEvade,
		AddGuardLevel,
		AddRewardSoul,
		AddRewardGold,
		AutoRecovery,
		Berserker,
		AddMoveSpeed,
		AddRage,
		Drain,
		Max
	}
}
namespace SA2
{
	public enum SpawnType
	{
		None = -1,
		Wait,
		Attack,
		Encounter,
		Patrol
	}
}
namespace SA2
{
	public enum Target
	{
		None = -1,
		ToNone,
		ToMe,
		ToEnemy
	}
}
namespace SA2
{
	public enum TeamType
	{
		None,
		Blue,
		Red
	}
}
namespace SA2
{
	public enum Tribe
	{
		None = -1,
		Nightmare,
		Fallen,
		Giant,
		Fairy
	}
}
namespace SA2
{
	public enum WorldBossType
	{
		None,
		Prowler,
		Lyrius,
		Dainn,
		Bloodwed,
		Munin
	}
}
