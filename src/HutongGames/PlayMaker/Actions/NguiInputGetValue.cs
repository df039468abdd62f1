/*
 * Copies the current text of an NGUI UIInput on the target object into a string variable, once on
 * enter or every frame when everyFrame is set. A missing target or UIInput logs a warning and ends
 * the action before any copy is made.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Gets the text of a Ngui Input")]
	[ActionCategory("NGUI")]
	public class NguiInputGetValue : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UIInput))]
		[Tooltip("The GameObject on which there is a UIInput")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The input")]
		public FsmString text;

		[Tooltip("Repeat every frame while the state is active. Useful to get the text over time")]
		public bool everyFrame;

		private UIInput _input;
		
		public override void Reset()
		{
			this.gameObject = null;
			this.text = null;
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
			
			// The component is cached so the per-frame copy does not look it up again.
			this._input = go.GetComponent<UIInput>();
			
			if(this._input == null)
			{
				LogWarning ( "no UIInput");
				Finish();
				return;
			}
			
			GetText();

			if (!this.everyFrame)
			{
				Finish();
			}
		}
		
		/// <summary>
		/// This runs only while the action is unfinished, which after OnEnter means everyFrame was
		/// set.
		/// </summary>
		public override void OnUpdate()
		{
			GetText();
		}
		
		private void GetText()
		{
			text.Value = _input.value;
		}
	}
}
