/*
 * Sets the alpha of an NGUI widget on the target object from a float variable, once on enter or
 * each frame when everyFrame is set. The component is looked up as a UIWidget, so any widget type
 * qualifies, not only a sprite.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Sets the alpha of a Ngui Sprite")]
	[ActionCategory("NGUI")]
	public class NguiSpriteSetAlpha : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UIWidget))]
		[Tooltip("The GameObject on which there is a UISprite")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The color")]
		public FsmFloat alpha;

		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		/// <summary>
		/// The widget is cached on enter so the per-frame write skips the lookup.
		/// </summary>
		private UIWidget _sprite = null;
		
		public override void Reset()
		{
			this.gameObject = null;
			this.alpha = null;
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
				// When the object has no UIWidget at all, the action warns and finishes with
				// nothing written.
				LogWarning ( "no UISprite");
				Finish();
				return;
			}
			SetAlpha();
			
			if (!this.everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			SetAlpha();
		}
		
		private void SetAlpha()
		{
			_sprite.alpha = alpha.Value;
		}
	}
}
