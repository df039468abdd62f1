/*
 * Shows an on-screen touch stick whose ring, knob, offset and touch points are all divided by the
 * UI camera's orthographic size. Awake scales the sizes once, and TouchBegan scales each touch the
 * same way before hit-testing it against the ring.
 */
using System;
using UnityEngine;


namespace InControl
{
	public class CustomTouchStickControl : TouchStickControl
	{
		public Camera uiCam;
		
		void Awake()
		{
			ring.Size	 /= uiCam.orthographicSize;
			knob.Size	 /= uiCam.orthographicSize;
			Offset		 /= uiCam.orthographicSize;
			// Dragging is turned off whenever the game-wide stick lock is set.
			allowDragging = !SA2.GameCore.StickLock;
		}
		
		public override void TouchBegan( Touch touch )
		{
			if( IsActive )
			{
				return;
			}
			
			beganPosition = TouchManager.ScreenToWorldPoint( touch.position ) / uiCam.orthographicSize;
			
			var touchIsInActiveArea = worldActiveArea.Contains( beganPosition  );
			var touchIsInRing = ring.Contains( beganPosition );
				
			if( snapToInitialTouch )
			{
				if( touchIsInActiveArea || touchIsInRing )
				{
					// Snap mode moves the ring under the finger, so any touch in the active area
					// can start the stick.
					RingPosition = beganPosition;
					KnobPosition = beganPosition;
					beganPosition = RingPosition;
					currentTouch = touch;
				}
			}
			else
			{
				if( touchIsInRing )
				{
					KnobPosition = beganPosition;
					beganPosition = RingPosition;
					currentTouch = touch;
				}
			}
			// An accepted touch is fed through TouchMoved right away, so the knob reflects the
			// first contact before any movement.
			if( IsActive )
			{
				TouchMoved( touch );
				ring.State = true;
				knob.State = true;
			}
		}
	}
}
