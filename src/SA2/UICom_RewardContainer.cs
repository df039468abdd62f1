/*
 * Shows one reward either as an item, with icon, name and count, or as a content unlock, with
 * context and content labels. Init(object) stores its argument for GetData and chooses the display
 * from the argument's runtime type. Init(ItemType) shows the first item of a type. Amount holds
 * the count last shown, starting from 1.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_RewardContainer : MonoBehaviour 
	{
		public enum RewardContainerType
		{
			Item,
			Contenxt,
		}
		
		public RewardContainerType type;
		
		[Space(10)]
		public UISprite m_spriteIcon;
		public UILabel m_labelName;
		public UILabel m_labelCount;
		
		[Space(10)]
		public UILabel m_labelContext;
		
		[Space(10)]
		public UILabel m_labelContent;
		
		object m_data;
		int m_amount;
		
		public int Amount { get { return m_amount; } }
		
		public object GetData()
		{
			return m_data;
		}
		
		public void Init(ItemType type, int amount)
		{
			// If no item of the type exists, Amount stays 1 and the stored data is left unchanged.
			m_amount = 1;
			var items = SystemDataMgr.Instance.ItemMgr.FindByType( type );
			
			if( items == null || items.Count == 0 )
			{
				return;	
			}
			
			m_data = items[0];
			
			SetRewardItemInfo( items[0], amount );
		}
		
		/// <summary>
		/// For an argument of a type not handled below, the data is stored but nothing is
		/// displayed.
		/// </summary>
		public void Init(object args)
		{
			m_amount = 1;
			m_data = args;	
			
			if( args is RewardContentInfo )
			{   
				RewardContentInfo info = args as RewardContentInfo;
				
				SetRewardContentInfo( info );
			}
			
			if( args is RewardItemInfo )
			{
				RewardItemInfo info = args as RewardItemInfo;			
				SDataItem item = SystemDataMgr.Instance.ItemMgr.Find( info.index, false );
				int count = info.count;
				
				// 방어구의 경우 1개만 돌려준다
				if( item.Category == ItemCategory.Weapon || item.Category == ItemCategory.Armor )
				{
					count = 1;
				}
				
				SetRewardItemInfo( item, count );
			}
			
			if( args is DropData )
			{
				DropData data = args as DropData;			
				SDataItem item = SystemDataMgr.Instance.ItemMgr.Find( data.index, false );
				
				SetRewardItemInfo( item, data.count );
			}
			
			if( args is SDataItem )
			{
				SDataItem item = args as SDataItem;
				SetRewardItemInfo( item, 1 );
			}
		}
		
		void SetRewardContentInfo(RewardContentInfo info)
		{
			string content = string.Empty;
			// Enum.Parse throws if info.type does not name a ContentType.
			ContentType contentType = (ContentType)System.Enum.Parse(typeof( ContentType ), info.type);
			
			if( contentType == ContentType.Quest )
			{
				int questIndex = System.Convert.ToInt32( info.index );
				var data = SystemDataMgr.Instance.QuestMgr.Find( questIndex );
				
				if( data != null )
				{
					content = data.Localize;
					
					int oldCount = Player.Instance.ManagerContents.GetContentQuestCount( questIndex );
					// The container is hidden while the quest's unlock count is still out of reach
					// after this reward: 2 held plus 1 against 5 hides it, and 4 plus 1 shows it.
					if( oldCount + info.count < data.UnlockCount )
					{
						this.gameObject.SetActive( false );
					}
					else
					{
						this.gameObject.SetActive( true );
					}
				}
			}
			else if( contentType == ContentType.Market )
			{
				int marketIndex = System.Convert.ToInt32( info.index );
				var data = SystemDataMgr.Instance.MarketMgr.Find( marketIndex );
				
				if( data != null )
				{
					content = data.Localize;
				}
			}
			
			// Shard rewards and menu unlocks use the contents table. Other types use the name
			// table with the quest or market key, which stays empty for any other content type.
			if( info.index == "Shard" || info.type == ContentType.Menu.ToString() )
			{
				m_labelContext.text = Util.LocalizedContentsString(info.local);
			}
			else
			{
				m_labelContext.text 	= Util.LocalizedNameString( content );
			}
			
			m_labelContent.text 	= Util.LocalizedNameString( info.local );
		}
		
		void SetRewardItemInfo(SDataItem item, int count)
		{
			m_spriteIcon.spriteName = item.IconName;
			m_labelName.text = Util.LocalizedNameString( item.Localize );
			m_labelContent.text = Util.LocalizedNameString( "Menu_Inventory" );
			
			// Amount follows the count shown, and counts of 1 or less leave the count label blank.
			m_amount = count;
			
			if( count > 1 )
			{
				m_labelCount.text = count.ToString();	
			}
			else
			{
				m_labelCount.text = string.Empty;
			}
		}
	}
}
