/*
 * Fills one reward cell with the item's icon and count, starting unselected.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_RewardBox : MonoBehaviour
	{
		public HUDEventControlButton m_button;
		public UISprite m_spriteIcon;
		public UISprite m_spriteSelect;
		public UILabel m_labelCount;
		public UIDragScrollView m_dragScroll;
		
		public void Init(RewardItemInfo info)
		{
			SDataItem item = SystemDataMgr.Instance.ItemMgr.Find( info.index, false );
			
			m_spriteIcon.spriteName = item.IconName;
			m_labelCount.text = info.count.ToString();
			
			SetSelect(false);
		}
		
		/// <summary>
		/// SetSelect(true) also fires the button's OnClick. Without a select sprite the call does
		/// nothing.
		/// </summary>
		public void SetSelect(bool flag)
		{
			if( m_spriteSelect == null )
			{
				return;	
			}
			
			if (flag) m_button.OnClick();
			
			m_spriteSelect.gameObject.SetActive( flag );
		}
	}
}
