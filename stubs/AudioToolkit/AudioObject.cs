// Stand-in for Audio Toolkit's AudioObject: one played sound or music track; no sound is made, it keeps the ID, volume and whether it plays.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    private bool stopped;
    private bool paused;

    public string audioID { get; internal set; }
    public SA2.AudioCategory category { get; internal set; }
    public bool isMusic { get; internal set; }

    // The volume of its category, 1 when no category lists its ID.
    public float volume
    {
        get
        {
            return category != null ? category.Volume : 1f;
        }
    }

    public bool IsPlaying()
    {
        return !stopped && !paused;
    }

    internal bool IsStopped()
    {
        return stopped;
    }

    public void Stop()
    {
        if (stopped)
        {
            return;
        }
        stopped = true;
        Destroy(gameObject);
    }

    internal void Pause()
    {
        paused = true;
    }

    internal void Unpause()
    {
        paused = false;
    }

    // There are no clips to time here, so a sound effect ends on its first update; music plays
    // until it is stopped or replaced.
    private void Update()
    {
        if (!isMusic && !paused)
        {
            Stop();
        }
    }
}
