/*
 * Fills a quest sub-reward panel. Init shows the reward icon and count, resets the stars, checks
 * and clear mark, and writes the time limit. Later calls set stars, checks or the clear state on
 * their own.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_InfoSubReward : MonoBehaviour
	{
		public UISprite[] m_arSpriteStar;
		public UISprite[] m_arSpriteCheck;
		
		[Space(10)]
		public UISprite m_spriteReward;
		public UILabel m_labelRewardCount;
		
		public UIWidget m_widgetClear;
		public UILabel m_labelLimitTime;
		
		public void Init(SDataQuest quest, RewardItemInfo info)
		{
			SDataItem item = SystemDataMgr.Instance.ItemMgr.Find( info.index, false );
			
			m_spriteReward.spriteName = item.IconName;
			m_labelRewardCount.text = info.count.ToString();
			
			SetStar( 0 );
			SetCheck( 0 );
			SetClear( false );
			SetLimitTime( quest );
		}
		
		private void SetLimitTime(SDataQuest quest)
		{
			// The time-limit label is optional on this panel.
			if( m_labelLimitTime == null ) return;
			
			string timeString = Util.ConvertDetailTimeString( quest.LimitTime );
			m_labelLimitTime.text = timeString;
		}
		
		/// <summary>
		/// The first count stars are white and the rest gray: with three stars and a count of 2,
		/// they show white, white, gray.
		/// </summary>
		public void SetStar(int count)
		{
			if( m_arSpriteStar == null || m_arSpriteStar.Length == 0 )
			{
				return;
			}
			
			for( int i=0; i<m_arSpriteStar.Length; ++i )
			{
				if( i < count )
				{
					m_arSpriteStar[i].spriteName = "Icon_Star_White";
				}
				else
				{
					m_arSpriteStar[i].spriteName = "Icon_Star_Gray160";
				}
			}
		}
		
		/// <summary>
		/// Activates the first count check sprites and hides the rest, so 0 hides them all.
		/// </summary>
		public void SetCheck(int count)
		{
			if( m_arSpriteCheck == null || m_arSpriteCheck.Length == 0 )
			{
				return;
			}
			
			for( int i=0; i<m_arSpriteCheck.Length; ++i )
			{
				if( i < count )
				{
					m_arSpriteCheck[i].gameObject.SetActive( true );
				}
				else
				{
					m_arSpriteCheck[i].gameObject.SetActive( false );
				}
			}
		}
		
		/// <summary>
		/// Slot 0 is the time-limit check and slot 1 the potion check. Both setters need at least
		/// two sprites.
		/// </summary>
		public void SetLimitCheck(bool flag)
		{
			if( m_arSpriteCheck.Length < 2 ) return;
			m_arSpriteCheck[0].gameObject.SetActive( flag );
		}
		
		public void SetPotionCheck(bool flag)
		{
			if( m_arSpriteCheck.Length < 2 ) return;
			m_arSpriteCheck[1].gameObject.SetActive( flag );
		}
		
		public void SetClear(bool flag)
		{
			m_widgetClear.gameObject.SetActive( flag );
		}
	}
}
