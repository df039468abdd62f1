/*
 * PlayMaker action that sizes and places an NGUI scroll-bar sprite to match a scroll panel. Init
 * caches the transforms and records the bar's local position the first time it runs, then restores
 * it on later entries. SetScroll compares the content length with the panel's view size along one
 * axis, filling the background when the content fits and otherwise shrinking the bar and
 * offsetting it by the panel's scroll. lateUpdate picks whether that runs in OnUpdate or
 * OnLateUpdate.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BuudyRun")]
	[Tooltip("Scroll Bar Update for NGUI")]
	public class SM_NguiScrollBar : FsmStateAction
	{
		public UISprite background;
		public UISprite bar;
		public UIPanel scrollView;
		public FsmFloat length;
		public ScrollBarTypes types;

		[Tooltip("Repeat every frame.")]
		public bool everyFrame;
		[Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
		public bool lateUpdate;
		
		private Transform trsBackground;
		private Transform trsBar;
		private Transform trsScrollView;
		/// <summary>
		/// Captured on the first Init, so later entries reset the bar there and scroll offsets
		/// don't pile up; Reset clears the flag so the next Init captures it again.
		/// </summary>
		private Vector3 vStartPos;
		private Vector3 newPos;
		private bool bStartPosition;
		
		public override void Reset()
			{
				background = null;
				bar = null;
				scrollView = null;
				length = null;
				everyFrame = false;
				lateUpdate = false;
				bStartPosition = false;
			} 

		public override void OnEnter()
		{
			Init();
			if (!everyFrame)
				Finish();
		}
		public override void OnUpdate()
		{
			if (!lateUpdate)
				SetScroll();
		}

		public override void OnLateUpdate()
		{
			if (lateUpdate)
				SetScroll();
			if (!everyFrame)
				Finish();
		}
		
		void Init()
		{
			if (background == null || bar == null || scrollView == null)
				return;
			
			trsBackground = background.transform;
			trsBar = bar.transform;
			trsScrollView = scrollView.transform;
			
			if (bStartPosition)
			{
				trsBar.transform.localPosition = vStartPos;
			}
			else
			{
				bStartPosition = true;
				vStartPos = trsBar.transform.localPosition;
			}
			
			newPos = Vector3.zero;
						
		}
		void SetScroll()
		{
			if (background == null || bar == null || scrollView == null)
				return;
			float dRange = 0;
			if (types == ScrollBarTypes.Width)
			{
				Vector2 vSize = scrollView.GetViewSize();
				dRange = vSize.x;
				if (length.Value <= dRange)
				{
					bar.width = background.width;
					newPos.Set(trsBackground.localPosition.x,trsBackground.localPosition.y,trsBackground.localPosition.z);
					trsBar.localPosition = newPos;
				}
				else
				{
					// The bar is the background scaled by view over content: background 200, view
					// 300 and content 600 give a bar of 100.
					float bw = (background.width * (float)dRange) / length.Value;
					bar.width = (int)bw;
					if (bar.width < 1)
						bar.width = 1;
					// The panel moves against the scroll direction, hence the negation. Scrolled
					// to x = -150 with width 200 and content 600, the bar moves 150 * 200/600 = 50
					// from its start.
					newPos.Set(-trsScrollView.localPosition.x * (background.width / length.Value), 0, 0);
					trsBar.localPosition = vStartPos + newPos; 
				}
			}
			else if (types == ScrollBarTypes.Height)
			{
				dRange = scrollView.GetViewSize().y;
				if (length.Value <= dRange)
				{
					bar.height = background.height;
					newPos.Set(trsBackground.localPosition.x,trsBackground.localPosition.y,trsBackground.localPosition.z);
					trsBar.localPosition = newPos;
				}
				else
				{
					float bh = (background.height * (float)dRange) / length.Value;
					bar.height = (int)bh;
					if (bar.height < 1)
						bar.height = 1;
					newPos.Set(0, -trsScrollView.localPosition.y * (background.height / length.Value), 0);
					trsBar.localPosition = vStartPos + newPos; 
				}
			}
		}
	}
}
