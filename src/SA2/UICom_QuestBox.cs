/*
 * Fills one quest list cell with the localized name, a cleared selection and the lock icon.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_QuestBox : MonoBehaviour
	{
		public HUDEventControlButton m_button;
		
		public UILabel m_labelName;
		public UISprite m_spriteSelect;
		public UIDragScrollView m_dragScroll;
		public UISprite m_spriteLock;
				
		public void Init(SDataQuest quest, bool locked)
		{
			m_labelName.text = Util.LocalizedNameString( quest.Localize );
			SetSelect(false);
			SetLocked(locked);
		}
		
		void SetLocked(bool locked)
		{
			m_spriteLock.gameObject.SetActive( locked );
		}
		
		/// <summary>
		/// SetSelect(true) also fires the button's OnClick, so selecting from code runs the tap
		/// handler. Without a select sprite the call does nothing.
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
