/*
 * Sets the colour of an NGUI widget on the target object from a colour variable, once on enter or
 * each frame when everyFrame is set. Any UIWidget qualifies, not only a sprite. A missing target
 * or widget logs a warning and finishes the action.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Sets the color of a Ngui Sprite")]
	[ActionCategory("NGUI")]
	public class NguiSpriteSetColor : FsmStateAction
	{

		[RequiredField]
		[CheckForComponent(typeof(UIWidget))]
		[Tooltip("The GameObject on which there is a UISprite")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The color")]
		public FsmColor color;

		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		private UIWidget _sprite = null;
		
		public override void Reset()
		{
			this.gameObject = null;
			// The default is white, which is assigned to the FsmColor through implicit conversion.
			this.color = Color.white;
		}
		
		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if(go == null)
			{
				LogWarning ( "no gameObject");
				Finish();
				return;
			}
			
			this._sprite = go.GetComponent<UIWidget>();
			
			if(this._sprite == null)
			{
				LogWarning ( "no UISprite");
				Finish();
				return;
			}
			SetColor();
			
			if (!this.everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			SetColor();
		}
		
		private void SetColor()
		{
			// The whole colour is replaced, alpha included, so this overrides an alpha set by
			// NguiSpriteSetAlpha on the same widget.
			_sprite.color = color.Value;
		}
	}
}
