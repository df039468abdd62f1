/*
 * Draws a unit's HP, groggy and stability bars and a floating damage number. Init binds a
 * MonsterController and sets the starting values. While the gauge is visible, Update refreshes the
 * sliders from the controller every frame and hides the damage label after 1.5 seconds.
 * UpdateGauge handles each hit: it shows the gauge, can schedule Hide one second later, and sets
 * the damage text, colour and size. Visable and Hide switch the child elements and the flag that
 * gates the per-frame refresh.
 */
using UnityEngine;

namespace SA2
{
    public class UnitGauge : MonoBehaviour
    {
        public UIWidget m_Panel = null;

        [Space(10.0f)]
        public UISprite m_spriteHp = null;
        public UISlider m_sliderHp = null;
        public UISlider m_sliderGroggy = null;
        public UISlider m_sliderStability = null;

        public UILabel m_labelName = null;
        public UILabel m_labelDamage = null;
        protected MoveController m_controller = null;
        private bool m_isVisiable = false;
        /// <summary>
        /// Seconds the damage label has been shown; reset to 0 on each hit and held at 1.5 once the
        /// label is hidden.
        /// </summary>
        private float m_fTimeVisableDamage = 0.0f;
        /// <summary>
        /// When true, each UpdateGauge call schedules Hide one second later; Destroy turns this
        /// off.
        /// </summary>
        private bool m_bUseHideInvoke = false;
        /// <summary>
        /// Label font size read in Awake and passed to Util.SetDamageSize as the base size for each
        /// hit.
        /// </summary>
        private float m_fDefaultDamageSize = 0f;

        public bool IsVisiable { get { return m_isVisiable; } }

        /// <summary>
        /// Starts hidden until InitVisable or UpdateGauge shows it.
        /// </summary>
        public void Awake()
        {
            Hide();
            if (m_labelDamage != null)
            {
                m_fDefaultDamageSize = m_labelDamage.fontSize;
            }
        }

        private void Update()
        {
            ProcessGauges();
        }

        /// <summary>
        /// Nothing is refreshed while the gauge is hidden or no controller is bound.
        /// </summary>
        private void ProcessGauges()
        {
            if (m_isVisiable == false)
            {
                return;
            }
            if (m_controller == null)
            {
                return;
            }
            m_sliderHp.value = m_controller.HP.NormalizedHP;
            if (m_sliderGroggy != null)
            {
                float fGroggy = m_controller.Status.NormalizeGroggy;
                m_sliderGroggy.value = fGroggy;
            }
            if (m_sliderStability != null)
            {
                float fStability = m_controller.Status.NormalizeStability;
                m_sliderStability.value = fStability;
            }

            if (m_labelDamage.gameObject.activeSelf)
            {
                m_fTimeVisableDamage += Time.deltaTime;
                if (m_fTimeVisableDamage >= 1.5f)
                {
                    m_fTimeVisableDamage = 1.5f;
                    m_labelDamage.gameObject.SetActive(false);
                }
            }
        }

        public void UseHideInvokeDamaged(bool bUse)
        {
            m_bUseHideInvoke = bUse;
        }
        /// <summary>
        /// Does nothing when already visible, so a second call does not rebind the controller.
        /// </summary>
        public void InitVisable(MonsterController controller)
        {
            if (m_isVisiable)
            {
                return;
            }
            Init(controller);
            Visable();
        }

        public void Init(MonsterController controller)
        {
            m_controller = controller;
            if (m_controller == null)
            {
                return;
            }
            // With HP at 0 the controller stays bound, but the bars and label keep their previous
            // state.
            if (m_controller.HP.NormalizedHP == 0f)
            {
                return;
            }
            m_spriteHp.fillAmount = controller.HP.NormalizedHP;
            m_sliderHp.value = m_controller.HP.NormalizedHP;

            m_spriteHp.color = Util.GetAbnormalHPColor(AbnormalType.None);

            // 그로기가 사용하지 않는 몬스터 처리
            if (m_sliderGroggy != null)
            {
                if (controller.Status.MaxGroggy == 0f)
                {
                    m_sliderGroggy.cachedTransform.gameObject.SetActive(false);
                }
                else
                {
                    m_sliderGroggy.cachedTransform.gameObject.SetActive(true);
                }
                float fGroggy = m_controller.Status.NormalizeGroggy;
                m_sliderGroggy.value = fGroggy;
            }

            if (m_sliderStability != null)
            {
                float fStability = m_controller.Status.NormalizeStability;
                m_sliderStability.value = fStability;
            }

            m_labelDamage.gameObject.SetActive(false);
        }

        public void SetAbnormalDamage(AbnormalType abnormal)
        {
            m_spriteHp.color = Util.GetAbnormalHPColor(abnormal);
        }
        /// <summary>
        /// Visable runs before the hit is drawn, so the gauge appears even if it was hidden.
        /// </summary>
        public void UpdateGauge(Affect_Damage affect, Ability ability)
        {
            Visable();
            if (m_bUseHideInvoke)
            {
                Invoke("Hide", 1.0f);
            }
            if (m_isVisiable == false)
            {
                return;
            }
            ProcessGauges();
            if (affect != null)
            {
                // Each part is floored before summing: physical 12.7, poison 3.2 and explosion 0
                // show 15. If all three floor to 0, as with 0.4 physical, no number appears and
                // the label keeps its earlier state.
                int iDamage = Mathf.FloorToInt(affect.GetPhysicalDamage());
                int iDamagePoison = Mathf.FloorToInt(affect.GetAbnormalDamage(AbnormalType.Poison));
                int iDamgeExplosion = Mathf.FloorToInt(affect.GetAbnormalDamage(AbnormalType.Explosion));
                if (iDamage == 0 && iDamagePoison == 0 && iDamgeExplosion == 0)
                {
                    return;
                }


                m_labelDamage.gameObject.SetActive(true);
                m_labelDamage.text = (iDamage + iDamagePoison + iDamgeExplosion).ToString();
                m_fTimeVisableDamage = 0.0f;

                // Poison and explosion hits tint both the label and the HP bar; other hits colour
                // only the label by the creator's element and leave the bar's tint as it was.
                if (affect is Affect_Poison)
                {
                    m_labelDamage.color = Util.GetAbnormalHPColor(AbnormalType.Poison);
                    m_spriteHp.color = Util.GetAbnormalHPColor(AbnormalType.Poison);
                }
                else if (affect is Affect_Explosion)
                {
                    m_labelDamage.color = Util.GetAbnormalHPColor(AbnormalType.Explosion);
                    m_spriteHp.color = Util.GetAbnormalHPColor(AbnormalType.Explosion);
                }
                else
                {
                    m_labelDamage.color = Util.GetAbnormalHPColor(AbnormalType.None);
                    Util.SetElementDamageColor(m_labelDamage, affect.Creator.ElementType);
                }
                Util.SetDamageSize(m_labelDamage, affect.Creator.ElementType, ability, m_fDefaultDamageSize);
                // Critical or super-combo hits scale the size from SetDamageSize by 1.5 and
                // truncate, so 30 becomes 45. The result is then raised to at least 20, so 12
                // becomes 18 and then 20.
                if (affect.IsCritical() || affect.IsSuperCombo())
                {
                    m_labelDamage.fontSize = (int)(m_labelDamage.fontSize * 1.5f);
                }

                if(m_labelDamage.fontSize < 20)
                {
                    m_labelDamage.fontSize = 20;
                }
            }
        }

        public void Destroy(bool bDrop = true)
        {
            m_controller = null;
            m_bUseHideInvoke = false;
            Hide();
        }

        /// <summary>
        /// Reactivates only the HP sprite and the groggy slider; the groggy slider stays hidden
        /// when the bound controller has MaxGroggy 0.
        /// </summary>
        public void Visable()
        {
            m_spriteHp.gameObject.SetActive(true);
            if (m_sliderGroggy != null)
            {
                if (m_controller != null && m_controller.Status.MaxGroggy == 0.0f)
                {
                    m_sliderGroggy.cachedTransform.gameObject.SetActive(false);
                }
                else
                {
                    m_sliderGroggy.cachedTransform.gameObject.SetActive(true);
                }
            }
          
            m_isVisiable = true;
        }
        public void Hide()
        {
            // Drops every pending delayed Hide on this component, so a scheduled call cannot fire
            // after an explicit hide.
            CancelInvoke();
            m_spriteHp.gameObject.SetActive(false);
            if (m_sliderGroggy != null)
            {
                m_sliderGroggy.cachedTransform.gameObject.SetActive(false);
            }
            if (m_sliderStability != null)
            {
                m_sliderStability.cachedTransform.gameObject.SetActive(false);
            }
            if (m_labelName != null)
            {
                m_labelName.gameObject.SetActive(false);
            }

            m_labelDamage.gameObject.SetActive(false);

            m_isVisiable = false;
        }
    }
}
