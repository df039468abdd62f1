/*
 * Plays audioName through SA2.AudioController at this object's position, after delay, when the
 * object is enabled or acquired. When stopOnDisable is set, it stops the sound on disable or
 * release.
 */
using UnityEngine;

namespace SA2
{
	/// <summary>
	/// 객체 활성시 오디오 재생.
	/// 반드시 AudioController가 있어야 함.
	/// </summary>
	public class PlayAudio : MonoBehaviour
	{
		AudioObject audioObject;

		public string audioName = string.Empty;
		public float delay = 0.1f;
		public bool stopOnDisable = true;

		void Awake()
		{
			// Delay is raised to at least the frame time seen in Awake; for example, 0 becomes
			// about 0.016 at 60 fps.
			if (delay < Time.deltaTime)
				delay = Time.deltaTime;
		}

		void OnEnable()
		{
			// Cancels a pending Play and stops the previous sound, so enabling again restarts
			// playback.
			Stop();
			if (delay > 0f)
				Invoke("Play", delay);
			else Play();
		}

		void OnDisable()
		{
			if (stopOnDisable) Stop();
		}

		void OnAcquire()
		{
			OnEnable();
		}

		void OnRelease()
		{
			OnDisable();
		}

		void Play()
		{
			if (isPlaying()) return;

			// Nothing plays when no AudioController instance exists.
			if (SingletonMonoBehaviour<SA2.AudioController>.DoesInstanceExist())
			{
				audioObject = SA2.AudioController.Play(audioName, transform.position, null);
			}
		}

		public void Stop()
		{
			CancelInvoke("Play");

			if (audioObject != null) audioObject.Stop();
		}

		bool isPlaying()
		{
			if (audioObject != null && audioObject.IsPlaying())
				return true;

			return false;
		}
	}
}
