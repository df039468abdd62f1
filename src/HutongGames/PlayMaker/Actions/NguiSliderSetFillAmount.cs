/*
 * Sets the value of an NGUI UISlider on the target object from a float variable, once on enter or
 * every frame when everyFrame is set. A missing target or slider logs a warning and ends the
 * action.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
		[ActionCategory("NGUI")]
		public class NguiSliderSetFillAmount : FsmStateAction
		{
			[RequiredField]
			[CheckForComponent(typeof(UIWidget))]
			[Tooltip("The GameObject on which there is a UISlider")]
			public FsmOwnerDefault gameObject;

			[Tooltip("The color")]
			public FsmFloat value;

			[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
			public bool everyFrame;

			private UISlider _slider;
			
		public override void Reset()
		{
			this.gameObject = null;
			// Reset keeps an existing FsmFloat and only sets its value to 1, creating a new one
			// only when none exists, so the field is never left null.
			if (this.value == null)
			{
				this.value = new FsmFloat();
			}
			this.value.Value = 1;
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
			
			// The attribute above checks for a UIWidget, while this lookup needs a UISlider; any
			// other widget type logs a warning and finishes the action.
			this._slider = go.GetComponent<UISlider>();
			
			if(this._slider == null)
			{
				LogWarning ( "no UISlider");
				Finish();
				return;
			}
			
			SetFillAmount();
			
			if (!this.everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			SetFillAmount();
		}
		
		private void SetFillAmount()
		{
			// The float is passed straight through; any clamping is left to UISlider.
			_slider.value = value.Value;
		}
	}
}
