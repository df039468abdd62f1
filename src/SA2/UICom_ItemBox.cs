/*
 * Fills one item cell from either an inventory entry or a market entry. The inventory entry is
 * kept so that SetMark and SetCount can read it and SetMark can update it; Destroy drops it.
 * Market cells take their count from the player's market contents and show no marks.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_ItemBox : MonoBehaviour
	{
		public HUDEventControlButton m_button;
		public UIDragScrollView m_dragScroll;
		
		public UISprite m_spriteIcon;
		public UISprite m_spriteSelect;
		public UISprite m_spriteEquipped;
		public UISprite m_spriteMark;
		
		public UILabel m_labelCount;
		public UILabel m_labelGrade;
		
		public PlayMakerFSM	m_fsm;

		InventoryData 	m_info;
		
		public void Init( InventoryData info )
		{
			m_info = info;
			
			SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(m_info.item_index, false);
			
			SetIcon( item.IconName );
			// Runs before the select step. Passing false here changes the entry's state to Checked
			// unless it is equipped.
			SetMark( m_info.item_state == InvenState.New );			
			SetEquipped( m_info.item_state == InvenState.Equipped );			
			// Shards are never preselected. An equipped non-shard item is selected, which also
			// fires its button click.
			if (info.item_type != ItemType.Shard)
				SetSelect( m_info.item_state == InvenState.Equipped );
			else
				SetSelect(false);				
			SetCount( m_info.item_count );		
			SetGrade( m_info.item_grade );	
		}
		
		public void Init( SDataMarket data )
		{
			SetIcon( data.Icon );
			SetMark( false );
			SetSelect( false );
			SetEquipped( false );
			
			// A market item missing from the player's contents shows a count of 0, which appears
			// as blank.
			var dicContents = Player.Instance.ManagerContents.GetContentsDictionary( ContentType.Market );
			
			if( dicContents.ContainsKey( data.Index ) )
			{
				SetCount( dicContents[data.Index].count );	
			}
			else
			{
				SetCount( 0 );	
			}
			
			SetGrade( 0 );	
		}
		
		public void Destroy()
		{
			m_info = null;	
		}
		
		void SetIcon( string name )
		{
			if( m_spriteIcon == null )
			{
				return;	
			}
			
			m_spriteIcon.spriteName = name;	
		}
		
		public void SetSelect(bool flag)
		{
			if( m_spriteSelect == null )
			{
				return;	
			}
			
			// Selecting from code fires the same button handler as a tap.
			if (flag) m_button.OnClick();
			
			m_spriteSelect.gameObject.SetActive( flag );
		}
		
		public void SetEquipped(bool flag)
		{
			if( m_spriteEquipped == null )
			{
				return;	
			}
			
			m_spriteEquipped.gameObject.SetActive( flag );
		}
		
		public void SetMark(bool flag)
		{
			if( m_spriteMark == null )
			{
				return;	
			}
			
			m_spriteMark.gameObject.SetActive( flag );
			
			// Hiding the mark records the entry as seen, but an equipped entry keeps its Equipped
			// state.
			if( !flag && m_info != null && m_info.item_state != InvenState.Equipped )
			{
				m_info.item_state = InvenState.Checked;
			}
		}
		
		public void SetCount(int count)
		{
			if( m_labelCount == null )
			{
				return;	
			}
			
			if( m_info != null )
			{
				// Weapons, armor and shards hide counts of 1 or less: a sword with 1 shows blank,
				// while a potion with 1 shows "1".
				if( m_info.item_category == ItemCategory.Weapon || m_info.item_category == ItemCategory.Armor 
					|| m_info.item_type == ItemType.Shard )
				{
					if( count <= 1 )
					{
						m_labelCount.text = string.Empty;
						return;	
					}
				}
			}
			
			if( count <= 0 )
			{
				m_labelCount.text = string.Empty;	
			}
			else
			{
				m_labelCount.text = count.ToString();	
			}
		}
		
		public void SetGrade(int grade)
		{
			if( m_labelGrade == null )
			{
				return;	
			}
			
			// Grade 0 shows blank.
			if( grade == 0 )
			{
				m_labelGrade.text = string.Empty;	
			}
			else
			{
				m_labelGrade.text = grade.ToString();	
			}
		}
	}
}
