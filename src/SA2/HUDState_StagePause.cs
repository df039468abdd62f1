/*
 * Runs the HUD's stage pause screen. On enable it pauses the game manager, shows a
 * half-transparent fade sprite and the pause widget, fills the coin and shard labels, and hooks
 * input actions and on-screen buttons. On disable it undoes each of these and resumes the game.
 * Resume returns the HUD to "StagePlay". Retry asks the game manager to reset, and the reset event
 * then returns to "StagePlay". Exit restores time scale and loads the camp UI scene after 0.3
 * seconds.
 */
using UnityEngine;

using InControl;

namespace SA2
{
	public class HUDState_StagePause : HUDState
	{
		[Space(10.0f)]
		public UISprite			m_sprFadeFront;

		public TouchManager 	m_touchMgr;

		[Header("Controls")]
		[Space(10.0f)]
		public HUDEventControlButton m_btResume;
		public HUDEventControlButton m_btRetry;
		public HUDEventControlButton m_btExit;
		
		[Space(10.0f)]
		public UILabel m_labelCoinValue;
		public UILabel m_labelMemorysharValue;

		/// <summary>
		/// m_singleMgr is the same object cast to SinglePlayMgr, so it is null when the scene's
		/// manager is another subclass, and then no reset event is hooked.
		/// </summary>
		GameMgr			m_gameMgr		=	null;
		SinglePlayMgr	m_singleMgr		=	null;

		//-----------------------------------------------------
		//-----------------------------------------------------
		void Awake()
		{
			m_stateName	=	"StagePause";
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		public override void Initialize( HudMng hudMng , int state )
		{
			// Guard keeps a second Initialize from adding OnResetComplete twice, which a single
			// HUD_Destroy would only half remove.
			if( m_bInitialize )	return;
			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			// Must run before HUD_Initialize, because the reset subscription depends on
			// m_singleMgr being set.
			FindGameManager();

			HUD_Initialize();
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void FindGameManager()
		{
			// FindObjectOfType searches the scene, so the search stops once a manager is cached,
			// keeping the per-update call in UpdateProcessing cheap.
			if ( m_gameMgr != null ) return;

			m_gameMgr	= FindObjectOfType<GameMgr>();
			m_singleMgr = ( m_gameMgr as SinglePlayMgr );
		}

		void Init()
		{
			// A recorded gold of 120 is shown as "+ 120".
			m_labelCoinValue			.text = "+ " + Player.Instance.PlayRecorder.gold		.ToString();
			m_labelMemorysharValue		.text = "+ " + Player.Instance.PlayRecorder.memoryShard	.ToString();
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		public override void StateEnable()
		{
			// Pausing happens first here, and StateDisable resumes last, mirroring this order.
			if( m_gameMgr	!= null ) m_gameMgr.Pause();

			m_sprFadeFront.cachedGameObject.SetActive( true );
			m_sprFadeFront.alpha	=	0.5f;

			m_widget.gameObject.SetActive( true );

			Init();

			// Handlers are added on every enable and removed in StateDisable, so each enable needs
			// a matching disable or every handler would fire twice.
			LinkEventControls();

			// Applies the last input type right away, so the pad prompts match the device without
			// waiting for a change event.
			OnChangedDevice( m_hudMng.m_bindControls.PlayerActions.LastInputType );
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		public override void StateDisable()
		{
			UnLinkEventControls();

			m_widget.gameObject.SetActive( false );

			m_sprFadeFront.cachedGameObject.SetActive( false );

			if( m_gameMgr	!= null ) m_gameMgr.Resume();
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		public override void UpdateProcessing()
		{
			FindGameManager();
		}

		public override void Destroy()
		{
			HUD_Destroy();
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void HUD_Initialize()
		{
			// Hooked once per Initialize rather than per enable, and removed only in HUD_Destroy.
			if ( m_singleMgr != null ) m_singleMgr.OnEventResetGame	+= OnResetComplete;
		}

		void HUD_Destroy()
		{
			if ( m_singleMgr != null ) m_singleMgr.OnEventResetGame	-= OnResetComplete;
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone	+= OnActionNone;
			// On a controller, A exits and Pause or Back resume, while retry is reachable only
			// through its on-screen button.
			m_hudMng.m_bindControls.OnActionA		+= OnExit;
			m_hudMng.m_bindControls.OnActionB		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionX		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionY		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1		+= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2		+= OnNextScene;
			m_hudMng.m_bindControls.OnStart			+= OnNextScene;
			m_hudMng.m_bindControls.OnPause			+= OnResume;
			m_hudMng.m_bindControls.OnBack			+= OnResume;

			m_btResume	.OnEventClick	+= OnResume;
			m_btRetry	.OnEventClick	+= OnRetry;
			m_btExit	.OnEventClick	+= OnExit;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone	-= OnActionNone;
			m_hudMng.m_bindControls.OnActionA		-= OnExit;
			m_hudMng.m_bindControls.OnActionB		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionX		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionY		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1		-= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2		-= OnNextScene;
			m_hudMng.m_bindControls.OnStart			-= OnNextScene;
			m_hudMng.m_bindControls.OnPause			-= OnResume;
			m_hudMng.m_bindControls.OnBack			-= OnResume;

			m_btResume	.OnEventClick	-= OnResume;
			m_btRetry	.OnEventClick	-= OnRetry;
			m_btExit	.OnEventClick	-= OnExit;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void OnActionNone( object args )
		{

		}

		void Exit()
		{
			SceneMgr.LoadAsyncAddScene( "cleanup","Camp_UI_01"	);
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void OnExit( object args )
		{
			// Each handler accepts either a PlayerAction, acting only on the frame it WasPressed,
			// or a HUDEventControl from an on-screen button, acting on every click.
			PlayerAction pAction =	args as PlayerAction;
			if( pAction !=	null )
			{
				if( pAction.WasPressed )
				{
					SaveRecord();
					// Time scale is set back to 1 and input is unlinked before the 0.3 second
					// wait, so further presses during the wait cannot start a second exit.
					Time.timeScale = 1.0f;
					UnLinkEventControls();
					StartCoroutine( WaitForMethod( 0.3f , Exit ) );
				}
			}

			HUDEventControl hc =	 args as HUDEventControl;
			if( hc != null ) 
			{
				SaveRecord();
				Time.timeScale = 1.0f;
				UnLinkEventControls();
				StartCoroutine( WaitForMethod( 0.3f , Exit ) );
			}
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void OnResume( object args )
		{
			PlayerAction action = args as PlayerAction;
			if( action != null )
			{
				if( action.WasPressed )
				{
					m_hudMng.SetState( "StagePlay" );
				}
			}

			HUDEventControl hc =	 args as HUDEventControl;
			if( hc != null ) m_hudMng.SetState( "StagePlay" );
		}

		void OnRetry( object args )
		{
			PlayerAction action = args as PlayerAction;
			if( action != null ) if( action.WasPressed )
			{
					// The state does not change here; the return to StagePlay comes from
					// OnResetComplete when the single-play manager raises its reset event.
					m_gameMgr.ResetGame();
			}

			HUDEventControl hc =	 args as HUDEventControl;
			if( hc != null ) m_gameMgr.ResetGame();
		}

		void OnResetComplete()
		{
			m_hudMng.SetState( "StagePlay" );
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void OnNextScene( object args )
		{
			PlayerAction action = args as PlayerAction;
			if( action != null )
			{
				if( action.WasPressed )
				{
				}
			}

			HUDEventControl hc =	 args as HUDEventControl;
			if( hc != null ) 
			{
			}
		}

		//-----------------------------------------------------
		//-----------------------------------------------------
		void SaveRecord()
		{
			if ( !GameCore.IsInitialized ) return;
		}

		void OnChangedDevice( BindingSourceType bindType )
		{
			// Without a pad control state machine there is nothing to switch, so device changes
			// are ignored.
			if ( m_hudMng.m_fsmPadControl == null ) return;

			// touch
			if ( bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource )
				m_hudMng.m_fsmPadControl.SendEvent( "Event_PauseOff" );
			else if ( bindType == BindingSourceType.DeviceBindingSource )
			{
				// Pad prompts are turned on only for an active device whose name is neither "Touch
				// Input Device" nor "None". A mouse, no binding source, or a touch device all send
				// Event_PauseOff.
				if ( m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
						m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
							m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None" )
					m_hudMng.m_fsmPadControl.SendEvent( "Event_PauseOn" );
				else
					m_hudMng.m_fsmPadControl.SendEvent( "Event_PauseOff" );
			}
			else	// key 입력일경우
				m_hudMng.m_fsmPadControl.SendEvent( "Event_PauseOff" );
		}

	}
}
