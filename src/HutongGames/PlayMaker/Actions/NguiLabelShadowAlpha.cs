/*
 * Sets the alpha of the effect colour of an NGUI UILabel on the target object, once on enter or
 * every frame with everyFrame set. The red, green and blue parts are read from the label once on
 * enter and kept in a cached colour. Each write copies that colour back to the label with the
 * current alpha.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Sets the alpha of a Ngui Label Shadow")]
	[ActionCategory("NGUI")]
	public class NguiLabelShadowAlpha : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UIWidget))]
		[Tooltip("The GameObject on which there is a UISprite")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The color")]
		public FsmFloat alpha;

		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		private UILabel _label;

		private Color _color;
		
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
			
			// The attribute checks for a UIWidget, but this lookup needs a UILabel; any other
			// widget type logs a warning and finishes the action.
			this._label = go.GetComponent<UILabel>();
			
			if(this._label == null)
			{
				LogWarning ( "no UILabel");
				Finish();
				return;
			}

			_color = new Color(this._label.effectColor.r, this._label.effectColor.g, this._label.effectColor.b, alpha.Value);
			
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
			// Because the cached red, green and blue are written back each frame, changes made
			// elsewhere to the label's effect colour after enter are overwritten while everyFrame
			// runs.
			_color.a = alpha.Value;
			_label.effectColor = _color;
		}
	}
}
