/*
 * Writes into a bool variable whether the text of an NGUI UIInput on the target object is null or
 * empty, once on enter or every frame when everyFrame is set. A missing target or UIInput logs a
 * warning and finishes the action without writing the bool.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Gets the text of a Ngui Input")]
	[ActionCategory("NGUI")]
	public class NguiInputNullEmpty : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UIInput))]
		[Tooltip("The GameObject on which there is a UIInput")]
		public FsmOwnerDefault gameObject;
		

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The input")]
		public FsmBool test;

		[Tooltip("Repeat every frame while the state is active. Useful to get the text over time")]
		public bool everyFrame;

		private UIInput _input;
		
		public override void Reset()
		{
			this.gameObject = null;
			this.test = null;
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
			
			this._input = go.GetComponent<UIInput>();
			
			if(this._input == null)
			{
				LogWarning ( "no UIInput");
				Finish();
				return;
			}
			
			NullEmpty();
			
			if (!this.everyFrame)
			{
				Finish();
			}
		}
		
		/// <summary>
		/// This is reached only with everyFrame set, since otherwise OnEnter has already finished
		/// the action.
		/// </summary>
		public override void OnUpdate()
		{
			NullEmpty();
		}
		
		private void NullEmpty()
		{
			// The result is true only for null or ""; text made of spaces counts as not empty.
			test.Value = string.IsNullOrEmpty(_input.value);
		}
	}
}
