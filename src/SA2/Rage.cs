/*
 * Fills a rage meter capped at maxRage while not raging. StartRage switches to raging, and Update
 * then drains decRagePerSec each second until the meter hits zero, when StopRage notifies the
 * owner. A full meter of 1000 drained at 100 per second lasts ten seconds.
 */
using UnityEngine;

namespace SA2
{
	public class Rage : MonoBehaviour
	{
		public float rage = 0.0f;
		public float maxRage = 1000.0f;

		public float decRagePerSec = 100.0f;

		MoveController owner;

		bool raging = false;

		public float NormalizedRage
		{
			get
			{
				if( rage <= 0 )
					return 0.0f;

				return rage / maxRage;
			}
		}

		public void Init(MoveController move_controller)
		{
			owner = move_controller;
		}

		public void Reset()
		{
			rage = 0.0f;
			
			raging = false;
		}

		void Update()
		{
			if( raging == false )
				return;

			if( rage > 0 )
			{
				float dec = decRagePerSec * Time.deltaTime;

				ResumeRage(dec);
			}
		}

		public void FillRage()
		{
			AddRage(maxRage);
		}

		public void AddRage(float value)
		{
			// Gains are ignored while raging, so the meter only drains during that time.
			if( raging )
				return;

			rage += value;
			if( rage > maxRage )
				rage = maxRage;
		}

		public bool ResumeRage(float value)
		{
			if( rage <= 0 )
				return false;

			rage -= value;
			if( rage <= 0.0f )
			{
				StopRage();

				rage = 0.0f;
			}

			return true;
		}

		public void StartRage()
		{
			raging = true;

			Debug.Log("start rage " + Time.time, this);
		}

		public void StopRage()
		{
			if( raging == false )
				return;

			raging = false;

			owner.StopRage();

			Debug.Log("stop rage " + Time.time, this);
		}

		public bool IsFull()
		{
			if(raging)
				return false;

			// Exact equality works because AddRage clamps the value to maxRage.
			return (rage == maxRage);
		}

		public bool IsRaging()
		{
			return raging;
		}
	}
}
