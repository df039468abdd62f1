/*
 * Drives a HUD gauge bound to one MonsterBaseController. Init binds the controller and loads its
 * name data, Visable shows the widgets, and while visible Update refreshes the HP, groggy and
 * stability sliders every frame. UpdateGauge is the per-hit entry point: it rebinds when the
 * controller changes, can schedule Hide one second later, and shows a damage label that
 * ProcessGauges hides again after 1.5 seconds. Hide unbinds the controller, so the next
 * UpdateGauge or Visable initializes it again. GetDropItems rolls box drops from the cached
 * monster data and passes them to the controller's spawner.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
	public class BossGauge : MonoBehaviour
	{
		public UIWidget 	m_Panel;
		
		[Space(10)]
		public UISprite 	m_spriteHp;
		
		public UISlider 	m_sliderHp;
		public UISlider		m_sliderGroggy;
		public UISlider		m_sliderStability;
		
		public UILabel 		m_labelName;
		public UILabel		m_labelDamage;
		
		MonsterBaseController 	m_controller;
		/// <summary>
		/// Gates ProcessGauges. Visable sets it and Hide clears it.
		/// </summary>
		bool 					m_isVisiable;
		/// <summary>
		/// Seconds the damage label has been shown. Each hit resets it to 0, and it stops at 1.5.
		/// </summary>
		float 					m_fTimeVisableDamage;
		/// <summary>
		/// When set, every UpdateGauge schedules Hide one second later.
		/// </summary>
		bool 					m_bUseHideInvoke;
		
		/// <summary>
		/// Filled by GetData. Hide leaves these in place and Destroy clears them, so drops can
		/// still be rolled after the gauge hides.
		/// </summary>
		SDataMonster 		m_dataMonster;
		SDataNPC 			m_dataNpc;	//@add NPC
		
		public bool IsVisiable
		{
			get{ return m_isVisiable; }
		}
		
		/// <summary>
		/// Baseline font size read in Awake and passed to Util.SetDamageSize on each hit.
		/// </summary>
		float 			m_fDefaultDamageSize;
		
		public void Awake()
		{	
			Hide();
			
			if( m_labelDamage != null )
			{
				m_fDefaultDamageSize = m_labelDamage.fontSize;
			}
		}
		
		private void Update()
		{
			ProcessGauges();
		}
		
		/// <summary>
		/// Does nothing while hidden or unbound.
		/// </summary>
		private void ProcessGauges()
		{
			if( !m_isVisiable )
			{
				return;
			}
			
			if( m_controller == null )
			{
				return;
			}
			
			m_sliderHp.value = m_controller.HP.NormalizedHP;
			
			
			if( m_sliderGroggy != null )
			{
				float fNormalized = m_controller.Status.NormalizeGroggy;
				m_sliderGroggy.value = fNormalized;
			}
			
			if( m_sliderStability != null )
			{
				float fNormalized = m_controller.Status.NormalizeStability;
				m_sliderStability.value = fNormalized;
			}
			
			// Ages the damage label and turns it off after 1.5 seconds without a new hit.
			if( m_labelDamage.gameObject.activeSelf )
			{
				m_fTimeVisableDamage += Time.deltaTime;
				
				if( m_fTimeVisableDamage >= 1.5f )
				{
					m_fTimeVisableDamage = 1.5f;					
					m_labelDamage.gameObject.SetActive( false );
				}
			}
		}
		
		public void UseHideInvokeDamaged( bool bUse )
		{
			m_bUseHideInvoke = bUse;
		}
		
		public void InitVisable( MonsterBaseController controller )
		{
			if( m_isVisiable )
			{
				return;
			}
			
			Init( controller );
			Visable( controller );
		}
		
		/// <summary>
		/// A ComradeController is named from its data index. Any other controller is cast to
		/// MonsterController and named from its Localize key. If the data is missing, the name
		/// label is left unchanged.
		/// </summary>
		private void GetData( MonsterBaseController controller )
		{
			//@add NPC
			if( controller is ComradeController )
			{
				var ctr = controller as ComradeController; 
				m_dataNpc = ctr.ComradeData;
				
				if( m_dataNpc == null )
				{
					return;
				}
				
				if( m_labelName != null )
				{
					m_labelName.text = Util.LocalizedNameString( m_dataNpc.Index.ToString() );
				}	
			}
			else
			{
				MonsterController ctr = controller as MonsterController;
				m_dataMonster = ctr.MonsterData;
				
				if( m_dataMonster == null )
				{
					return;
				}
				
				if( m_labelName != null )
				{
					m_labelName.text = Util.LocalizedNameString( m_dataMonster.Localize );
				}	
			}
		}
		
		public void Init( MonsterBaseController controller )
		{
			m_controller = controller;
			
			if( m_controller == null )
			{
				return;
			}
			
			GetData( controller );
			
			// A controller already at zero HP stays bound, but its sliders, colour and damage
			// label are not reset.
			if( m_controller.HP.NormalizedHP == 0.0f )
			{
				return;
			}
			
			m_sliderHp.value = m_controller.HP.NormalizedHP;
			
			// Every bind resets the HP bar to the colour for no abnormal state.
			m_spriteHp.color = Util.GetAbnormalHPColor( AbnormalType.None );
			
			if( m_sliderGroggy != null )
			{  
				if( controller.Status.MaxGroggy == 0f ) // 그로기값 없으면 꺼주기 
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive( false );
				}
				else
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive( true );
				}
				
				float fNormalized = m_controller.Status.NormalizeGroggy;
				m_sliderGroggy.value = fNormalized;
			}
			
			if( m_sliderStability != null )
			{
				float fNormalized = m_controller.Status.NormalizeStability;
				m_sliderStability.value = fNormalized;
			}
			
			m_labelDamage.gameObject.SetActive( false );
		}
		
		public void SetAbnormalDamage( AbnormalType abnormal )
		{
			m_spriteHp.color = Util.GetAbnormalHPColor( abnormal );
		}
		
		/// <summary>
		/// A new controller is bound and shown. For the current one, Visable alone is enough.
		/// </summary>
		public void UpdateGauge( Affect affect, Ability ability, MonsterBaseController controller )
		{
			if( m_controller == null || controller != m_controller ) 
			{
				Init( controller );
				Visable( controller );
			}
			else
			{
				Visable(controller);
			}
			
			if( m_bUseHideInvoke )
			{
				// Each hit schedules another Hide. Hide calls CancelInvoke, so the first one to
				// fire cancels the rest.
				Invoke( "Hide", 1f );
			}
			
			if( !m_isVisiable )
			{	
				return;
			}
			
			ProcessGauges();
			
			Affect_Damage affect_atk = affect as Affect_Damage;

			if( affect_atk != null )
			{
				// Damage is floored, so 12.9 shows as 12, and 0.7 becomes 0 and shows nothing.
				int iDmg = Mathf.FloorToInt(affect_atk.GetPhysicalDamage());
				
				if( iDmg == 0 ) return;
				
				m_labelDamage.gameObject.SetActive( true );
				m_labelDamage.text = iDmg.ToString();
				m_fTimeVisableDamage = 0f;
				
				if( affect is Affect_Poison )
				{
					m_labelDamage.color = Util.GetAbnormalHPColor( AbnormalType.Poison );
				}
				else if( affect is Affect_Explosion )
				{
					m_labelDamage.color = Util.GetAbnormalHPColor( AbnormalType.Explosion );
				}
				else
				{
					Util.SetElementDamageColor( m_labelDamage, affect.Creator.ElementType );				
				}
				
				// The size comes from the element and ability first. Critical or super-combo hits
				// scale it by 1.5 with truncation, then it is raised to at least 20: 18 becomes
				// 27, and 12 becomes 18 and then 20.
				Util.SetDamageSize( m_labelDamage, affect.Creator.ElementType, ability, m_fDefaultDamageSize );
				
				if( affect_atk.IsCritical() || affect_atk.IsSuperCombo() )
				{	
					m_labelDamage.fontSize = (int)(m_labelDamage.fontSize * 1.5f);	
				}
				
				if( m_labelDamage.fontSize < 20 )
				{
					m_labelDamage.fontSize = 20;
				}
			}
		}
		
		/// <summary>
		/// Loads data only if nothing is cached. The NPC branch leaves the box index at 0, so
		/// comrades return early without dropping anything.
		/// </summary>
		public void GetDropItems( MonsterBaseController controller )
		{		
			if( m_dataMonster == null && m_dataNpc == null )
			{	
				GetData(controller);
			}	
			
			int iBoxDropIndex = 0;
			int iLoopCount = 0;
			
			if( m_dataMonster != null )
			{	
				iBoxDropIndex = m_dataMonster.BoxDropIndex;
				iLoopCount = m_dataMonster.DropLoopCount;
			}	
			else if( m_dataNpc != null ) // @ add NPC
			{
			}

			bool bGet = false;

			if( iBoxDropIndex == 0 )
			{
				return;
			}
			
			int iGetCount = SystemDataMgr.Instance.BoxDropMgr.Find( iBoxDropIndex ).Count;
			
			// A nonzero DropLoopCount is used as it is. Otherwise Random.Range's exclusive upper
			// bound gives 1 to the entry count inclusive, so 4 entries roll between 1 and 4 times.
			int iRealLoopCount = iLoopCount != 0 ? iLoopCount : Random.Range( 1 , iGetCount+1 );
			
			List< DropData > list = new List<DropData>();
						
			for( int i=0; i<iRealLoopCount; ++i ) 
			{
				SDataBoxDrop drop = SystemDataMgr.Instance.BoxDropMgr.Drop( iBoxDropIndex );
				
				// A roll with no result or a RewardIndex of -1 adds nothing.
				if( drop != null && drop.RewardIndex != -1 )
				{
					DropData data = new DropData();
					data.index = drop.RewardIndex;
					data.count = drop.RewardAmount;
					
					list.Add( data );
					bGet = true;
				}
				else
				{
					Debug.LogWarning( "not found drop item" );
				}
			}
			
			//spawn item
			if( bGet )
			{
				// Items spawn only when the controller's spawner is an ItemBaseSpawner.
				ItemBaseSpawner spawner = controller.GetSpawner as ItemBaseSpawner;
				
				if( spawner != null )
				{			
					spawner.SetRewardItems( list.ToArray() );
					spawner.DropRewardItems();
				}
			}
			else
			{
				Debug.LogWarning( "======================== not found drop item" );
				Debug.LogWarning( "======= Drop box INdex : " + iBoxDropIndex );
			}
			
			list.Clear();
			list = null;
		}
		
		public void Destroy( bool bDrop = true )
		{
			m_controller = null;
			
			m_bUseHideInvoke = false;
			
			m_dataMonster = null;
			m_dataNpc = null; //@ add NPC
			
			Hide();
		}
		
		/// <summary>
		/// A controller that is not the one already bound goes through InitVisable first. The
		/// stability slider and name label are only switched on here; turning them off is left to
		/// Hide.
		/// </summary>
		public void Visable( MonsterBaseController controller )
		{
			if( m_controller == null || controller != m_controller ) 
			{
				InitVisable( controller );
			}
			
			m_spriteHp.gameObject.SetActive( true );
			
			if( m_sliderGroggy != null )
			{
				if( m_controller != null && m_controller.Status.MaxGroggy == 0f ) // 그로기값 없으면 꺼주기 
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive( false );
				}
				else
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive( true );
				}
			}
			
			if( m_sliderStability != null )
			{
				if( m_controller is BossController || m_controller is ComradeController )
				{
					m_sliderStability.cachedTransform.gameObject.SetActive( true );
				}
			}
			
			if( m_labelName != null )
			{
				if( m_controller is BossController || m_controller is ComradeController || m_controller.showGaugeOnHUD )
				{
					m_labelName.gameObject.SetActive( true );
				}
			}
			
			m_isVisiable = true;
			
			ProcessGauges();
		}
		
		/// <summary>
		/// CancelInvoke also drops any Hide scheduled by UpdateGauge. Unbinding the controller
		/// stops ProcessGauges and forces a rebind on the next hit.
		/// </summary>
		public void Hide()
		{  
			CancelInvoke();
			
			m_spriteHp.gameObject.SetActive( false );
			
			if( m_sliderGroggy != null )
			{
				 m_sliderGroggy.cachedTransform.gameObject.SetActive( false );
			}
			
			if( m_sliderStability != null )
			{
				m_sliderStability.cachedTransform.gameObject.SetActive( false );
			}
			
			
			if( m_labelName != null )
			{
				m_labelName.gameObject.SetActive( false );
			}
			
			m_labelDamage.gameObject.SetActive( false );
			
			m_isVisiable = false;
			
			m_controller = null;
		}
	}
}
