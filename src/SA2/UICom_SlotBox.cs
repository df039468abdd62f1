/*
 * Drives one equipment-slot box in the UI by reading the player's equipped item for a slot and
 * showing its icon and grade. It also toggles a selection highlight and exclusive lock/unlock
 * widgets, and clears spawned effect objects when the box is disabled. The lock flag is kept only
 * so IsLock can report the last state that SetLock applied.
 */
using UnityEngine;

namespace SA2
{ 
    public class UICom_SlotBox : MonoBehaviour
    {
        public HUDEventControlButton m_button;

        // icon
        [Space(10)]
        public UIWidget             m_widgetUnlock;
        public UIWidget             m_widgetLock;

        // info
        [Space(10)]
        public UISprite             m_spriteIcon;
        public UILabel              m_labelGrade;
        public UISprite             m_spriteSelect;

        // etc
        [Space(10)]
        public Transform            m_trsEffect;

        /*************************************************************************/
        // member Variable
        /*************************************************************************/
        private bool                m_bLock;


        /*************************************************************************/
        // Unity Function
        /*************************************************************************/
        private void OnDisable()
        {
            if (m_trsEffect.childCount > 0)
            {
                // The child count is captured once and child 0 is always taken, because
                // DestroyImmediate removes the child at once and shifts the rest down; with 3
                // children this deletes index 0 three times.
                for (int i = m_trsEffect.childCount, j = 0; j < i; j++ )
                {
                    DestroyImmediate(m_trsEffect.GetChild(0).gameObject);
                }
            }
        }

        /*************************************************************************/
        // Public Function
        /*************************************************************************/		
        public void Init( ItemSlot slot )
        {
            // A returned item alone is not enough; it is shown only if its state is still
            // Equipped, otherwise the slot is drawn empty.
            InventoryData item = Player.Instance.InvenMgr.GetEquippedItem(slot); ;

            if (item !=null && item.item_state == InvenState.Equipped)
            {
	            // The icon name comes from the static item table row looked up by the item's
	            // index, not from the inventory entry itself.
	            SDataItem table = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);

                m_spriteIcon.spriteName = table.IconName;
                SetGrade(item.item_grade);
            }
            else
            {
                m_spriteIcon.spriteName = string.Empty;
                SetGrade(0);
            }
        }

        public void SetGrade( int grade )
        {
            if (m_labelGrade == null)
                return;

            // Grade 0 is the empty-slot value passed by Init, so it shows a blank label instead of
            // "0".
            if (grade == 0 )
            {
                m_labelGrade.text = string.Empty;
            }
            else
            {
                m_labelGrade.text = grade.ToString();
            }
        }

        public void SetSelect( bool flag )
        {
            if (m_spriteSelect == null)
                return;
            // Selecting also fires the box's button click; deselecting only hides the highlight
            // without a click.
            if (flag)
            {
                m_button.OnClick();
            }
            m_spriteSelect.gameObject.SetActive(flag);
        }

        public void SetLock( bool flag )
        {
            // If either widget is unassigned the call returns before storing the flag, so IsLock
            // keeps its previous value.
            if (m_widgetLock == null || m_widgetUnlock == null)
                return;

            m_bLock = flag;

            if( m_bLock )
            {
                m_widgetLock.gameObject.SetActive(true);
                m_widgetUnlock.gameObject.SetActive(false);
            }
            else
            {
                m_widgetLock.gameObject.SetActive(false);
                m_widgetUnlock.gameObject.SetActive(true);
            }
        }

        public bool IsLock()
        {
            return m_bLock;
        }
    }
}
