/*
 * Fills a current/next stat row, and the next value turns yellow when it is higher than the
 * current one.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_InfoAbilityDefault : MonoBehaviour
	{
		public UILabel m_labelName;
		public UILabel m_labelCurrent;
		public UILabel m_labelNext;	
		
		public void SetValue(int current, int next)
		{
			Color color = Color.white;
			
			if( current < next )
			{
				color = Util.yellowColor;
			}
			
			m_labelCurrent.text = "" + current;
			m_labelNext.text = Util.ColorMarkup( color, "" + next);
		}
		
		public void SetValuePer(int current, int next)
		{
			Color color = Color.white;
			
			if( current < next )
			{
				color = Util.yellowColor;
			}
			
			// Both values go through ReviseFloatError with 2 and get a '%' suffix.
			m_labelCurrent.text = Util.AppendString( Util.ReviseFloatError(current, 2), '%' );
			m_labelNext.text = Util.ColorMarkup( color, Util.AppendString( Util.ReviseFloatError(next, 2), '%' ) );
		}
		
		/// <summary>
		/// Looks up the player's passive skill index for the type and compares that level with the
		/// next one.
		/// </summary>
		public void SetValue(SkillType type, Ability ability)
		{
			if( type == SkillType.None )
			{
				m_labelCurrent.text = "-";
				m_labelNext.text = "-";
				return;
			}
			
			int index 				= Player.Instance.DicPassive[ type ];
			SDataSkill fromSkill 	= SystemDataMgr.Instance.PlayerSkillMgr.FindSkill( index );
			SDataSkill toSkill 		= SystemDataMgr.Instance.PlayerSkillMgr.FindSkill( index + 1 );
			
			if( fromSkill != null && toSkill != null)
			{
				// Each side is the ability's base value plus that skill level's value for the
				// type, cast to int: base 10 with levels 5 and 8 shows 15 and 18.
				int from 	= (int)(ability.SkillValues[ (int)type ] + fromSkill.Ability.SkillValues[(int)type]);
				int to 		= (int)(ability.SkillValues[ (int)type ] + toSkill.Ability.SkillValues[(int)type]);
				
				m_labelCurrent.text	= from.ToString();
				m_labelNext.text 	= to.ToString();
			}
			else if( fromSkill != null ) // 만렙
			{
				int from 	= (int)(ability.SkillValues[ (int)type ] + fromSkill.Ability.SkillValues[(int)type]);				
				m_labelCurrent.text	= from.ToString();
				m_labelNext.text 	= "-";
			}
			else if( toSkill != null ) // 처음
			{
				int to 		= (int)(ability.SkillValues[ (int)type ] + toSkill.Ability.SkillValues[(int)type]);				
				m_labelCurrent.text	= "-";
				m_labelNext.text 	= to.ToString();
			}
			else
			{
				m_labelCurrent.text = "-";
				m_labelNext.text = "-";
			}
		}
		
	}
}
