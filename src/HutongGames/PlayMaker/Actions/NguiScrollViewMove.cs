/*
 * Moves the panel of an NGUI UIScrollView from one local position to another over a set time by
 * linear interpolation, then updates the scrollbars and restricts the view within its bounds.
 * Elapsed time is kept in delta and reset on enter. The action finishes when delta reaches the
 * duration, or after the first step when everyFrame is off.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Gets the text of a Ngui ScrollView")]
	[ActionCategory("NGUI")]
	public class NguiScrollViewMove : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UIScrollView))]
		[Tooltip("The GameObject on which there is a UIScrollView")]
		public FsmOwnerDefault gameObject;
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmVector3 fromPos;

		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmVector3 toPos;

		public FsmFloat time;
		[Tooltip("Repeat every frame while the state is active. Useful to get the text over time")]
		public bool everyFrame;

		private UIScrollView m_scroll;
		float delta;
		
		public override void Reset()
		{
			this.gameObject = null;
			this.fromPos = null;
			this.toPos = null;
			this.time = null;
		}
		
		public override void OnEnter()
		{
			delta = 0f;
			GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if(go == null)
			{
				LogWarning ( "no gameObject");
				Finish();
				return;
			}
			
			this.m_scroll = go.GetComponent<UIScrollView>();
			
			if(this.m_scroll == null)
			{
				LogWarning ( "no UIScrollView");
				Finish();
				return;
			}
			
			Move();
			
			if (!this.everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			Move();
		}
		
		private void Move()
		{
			// The call from OnEnter also adds this frame's delta time, so the first step is
			// already past the start position.
			delta += Time.deltaTime;
			bool ecm = false;
			if( delta >= time.Value) {
				delta = time.Value;
				ecm = true;
			}

			// For example, moving from (0,0,0) to (0,-300,0) over 0.5 s puts the panel at
			// (0,-150,0) when delta is 0.25.
			Vector3 pos= Vector3.Lerp(fromPos.Value,toPos.Value ,delta/time.Value);

			m_scroll.panel.cachedTransform.localPosition = pos;
			// The clip offset is set opposite to the panel position, so the clipping area stays in
			// place in world space while the content under it moves.
			m_scroll.panel.clipOffset = -pos;
			m_scroll.UpdateScrollbars(false);
			m_scroll.RestrictWithinBounds(false, true, false);

			if(ecm) {
				Finish();
			}
		}
	}
}
