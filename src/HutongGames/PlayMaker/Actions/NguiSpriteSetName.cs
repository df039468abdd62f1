/*
 * PlayMaker action that, on entering the state, finds the UISprite on the target object and gives
 * it the configured sprite name. If a UIButton sits on the same object, that name also becomes the
 * button's normal sprite. With everyFrame set, the action stays active and re-applies the name on
 * each update.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SA2;



namespace HutongGames.PlayMaker.Actions
{


	[ActionCategory("NGUI")]
	[Tooltip("Sets the name of a Ngui Sprite")]
	public class NguiSpriteSetName : FsmStateAction {

		[RequiredField]
		[CheckForComponent(typeof(UISprite))]
		[Tooltip("The GameObject on which there is a UISprite")]
		public FsmOwnerDefault gameObject;
		

		[Tooltip("The color")]
		public FsmString spriteName;
		
		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public  bool everyFrame;
		
		
		
		private UISprite _sprite;
		
		public override void Reset()
		{
			gameObject = null;
			spriteName = null;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(go==null)
			{
				LogWarning("no gameObject");
				Finish();
				return;
			}
			
			
			_sprite = go.GetComponent<UISprite>();
			
			// A missing object or UISprite finishes the action here, so OnUpdate never runs with a
			// null _sprite.
			if(_sprite==null){
				LogWarning("no UISprite");
				Finish();
				return;
			}
			
			SetName();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			SetName();
		}
		
		
		
		
		void SetName(){

			
			_sprite.spriteName = spriteName.Value;
			// Reading the name back from the sprite keeps the button's normal sprite matched to
			// what the sprite now shows.
			UIButton but =  _sprite.GetComponent<UIButton>();
			if(but!=null){
				but.normalSprite = _sprite.spriteName;
			}
			
		}
		
		
	}
}
