/*
 * Drives one passive-skill row that lets the player stage a new level before it is applied. Init
 * reads the current level from the player's passive table and sets both the current and the
 * pending level to it. AddLevel and RemoveLevel then move the pending level, which NextLevel
 * exposes, up or down inside a range and refresh the "next" label. The icon name is built from the
 * skill type.
 */
using UnityEngine;

namespace SA2
{ 
    public class UICom_StatBox : MonoBehaviour
    {
        public UISprite             m_spriteIcon;
        public UILabel              m_labelName;
        public UISprite             m_spriteSelect;

        // info
        public UILabel              m_labelCurrent;
        public UILabel              m_labelNext;

        public HUDEventControlButton m_button;

        // button
        public HUDEventControlButton    m_btDown;
        public HUDEventControlButton    m_btUp;

        /// <summary>
        /// Pending level; stays between m_currLevel and the highest level for which the skill table
        /// has an entry.
        /// </summary>
        private int m_nextLevel;
        private int m_currLevel;

        public int NextLevel
        {
            get { return m_nextLevel; }
        }

        /*************************************************************************/
        // Public Function
        /*************************************************************************/		
        public void Init( SkillType type )
        {
            int level = Player.Instance.DicPassive[type];

            m_currLevel = level;
            m_nextLevel = level;

            m_spriteIcon.spriteName = GetSprite(type);
            m_labelName.text = Util.LocalizedNameString ( type.ToString() );
            m_labelCurrent.text = level.ToString();
            m_labelNext.text = m_nextLevel.ToString();
        }

        public bool AddLevel()
        {
            // The next step is allowed only if the skill table has data for that level; e.g. at
            // pending level 4 it asks for level 5 and fails if none exists.
            SDataSkill skillData = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(m_nextLevel+1);

            if( skillData != null )
            {
                m_nextLevel++;
                m_labelNext.text = m_nextLevel.ToString();
                return true;
            }
           
            return false;
        }

        public bool RemoveLevel()
        {
            // The pending level can't drop below the level the player already has; from current 3
            // and pending 5, two calls give 4 then 3, and a third returns false.
            if (m_currLevel < m_nextLevel)
            {
                m_nextLevel--;
                m_labelNext.text = m_nextLevel.ToString();
                return true;
            }

            return false;
        }

        public void SetSelect( bool flag )
        {
            if (m_spriteSelect == null)
                return;
            if(flag)
            {
                // Selecting also triggers the row's button click before the highlight shows.
                m_button.OnClick();
            }
            m_spriteSelect.gameObject.SetActive(flag);
        }

        string GetSprite( SkillType type )
        {
            // Each known type appends its suffix to this prefix, e.g. AddMaxHP gives
            // "Icon_Skill_HP"; any other type gets an empty sprite name.
            string strName = "Icon_Skill_";

            switch (type)
            {
                case SkillType.AddMaxHP:
                    return Util.AppendString(strName, "HP");
                case SkillType.AddAttackPower:
                    return Util.AppendString(strName, "Attack");
                case SkillType.AddElementPower:
                    return Util.AppendString(strName, "ElementalPower");
                case SkillType.AddAbnormalPower:
                    return Util.AppendString(strName, "AbnormalPower");
                case SkillType.AddDefensePower:
                    return Util.AppendString(strName, "Defense");
                case SkillType.AddElementResist:
                    return Util.AppendString(strName, "ElementalResist");
                case SkillType.AddAbnormalImmune:
                    return Util.AppendString(strName, "AbnormalImmune");

                default:
                    return string.Empty;
            }
        }
    }
}
