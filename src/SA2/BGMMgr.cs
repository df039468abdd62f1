/*
 * Chooses background music by priority among several objects that request it. Each audio id keeps
 * a priority and a set of requesting objects. PlayBGM adds a request and switches the music only
 * when the new id outranks what is playing. StopBGM drops a request; once an id has no requesters
 * left and was the current track, it switches to the highest-priority id still held. Pause and
 * resume pass straight to AudioController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;

namespace SA2
{
[Serializable]
public class BGM_Priority
{
    public string audio_id = string.Empty;
    public int priority = 1;

    public BGM_Priority (string id, int p)
    {
        audio_id = id;
        priority = p;
    }
}

/// <summary>
/// 배경음관리 클래스
/// </summary>
public class BGMMgr {

    /// <summary>
    /// Acts as a reference count for one audio id: the id stays in playingBGM while at least one
    /// object still holds it.
    /// </summary>
    class BGM_Info {
        public int priority = -1;
        List<UnityEngine.Object> refActors = new List<UnityEngine.Object> ();

        public BGM_Info(UnityEngine.Object actor, int priority) {
            this.priority = priority;
            refActors.Add (actor);
        }

        public void AddRefActor(UnityEngine.Object actor) {
            if (!refActors.Contains(actor))
                refActors.Add (actor);
        }
     
        // return true if refActors becomes 0
        public  bool RemoveRefActor(UnityEngine.Object actor) {
            // Returns true only when the actor was held and was the last one, which tells StopBGM
            // the id can be dropped.
            if (!refActors.Contains (actor))
                return false;
            refActors.Remove (actor);
            if (refActors.Count > 0)
                return false;
            return true;
        }
    }

    Dictionary<string, BGM_Info> playingBGM = new Dictionary<string, BGM_Info>();

    public void Init() {
        // Sets the fade-out time in seconds that AudioController applies when the music is
        // switched.
        SingletonMonoBehaviour<AudioController>.Instance.musicCrossFadeTime_Out = 3.0f;
    }

    /// <summary>
    /// BGM is Persistent object. DO not stop by scene loading.
    /// </summary>
    /// <param name="actor">Actor.</param>
    /// <param name="audio_id">Audio identifier.</param>
    /// <param name="priority">Priority.</param>
    public void PlayBGM(UnityEngine.Object actor, string audio_id, int priority) {
        if (string.IsNullOrEmpty(audio_id))
            return;

        // A new id gets its own entry, while a known id only gains a requester and keeps the
        // priority from its first request.
        if (!playingBGM.ContainsKey (audio_id)) {
            // Start other priority BGM if it's priority is higher than current playing BGM.
            AudioObject audio = AudioController.GetCurrentMusic ();
            if (audio != null) {
                if (playingBGM.ContainsKey (audio.audioID)) {
                    int p = playingBGM [audio.audioID].priority;
                    // A strictly higher priority wins. With priority 2 playing, a new id at 2 is
                    // only registered and waits, while one at 3 takes over.
                    if (p < priority) 
                        AudioController.PlayMusic (audio_id);
                }
                else AudioController.PlayMusic (audio_id);
            } else 
                AudioController.PlayMusic (audio_id);
               
            // The id is registered even when it was not started, so StopBGM can fall back to it
            // later.
            BGM_Info info = new BGM_Info (actor, priority);
            playingBGM.Add (audio_id, info);
        } else
            playingBGM [audio_id].AddRefActor (actor);
            
    }

    public void StopBGM(UnityEngine.Object actor, string audio_id) {
        if (string.IsNullOrEmpty(audio_id)) return;
        // Normally remove BGM and start higest priority BGM if there are one.
        if (playingBGM.ContainsKey (audio_id) && playingBGM [audio_id].RemoveRefActor (actor)) {
            playingBGM.Remove (audio_id);
            var audioObject = AudioController.GetCurrentMusic ();
            if (audioObject == null || audioObject.audioID == audio_id) {
                // Stop and find new BGM.
                string toPlayBGM = string.Empty;
                // Starting at -1 with a strict comparison means ties go to the first entry
                // enumerated and negative priorities are never picked. If nothing is left,
                // PlayMusic receives an empty id.
                int maxPriority = -1;
                foreach (var info in playingBGM) {
                    if (info.Value.priority > maxPriority) {
                        maxPriority = info.Value.priority;
                        toPlayBGM = info.Key;                        
                    }
                }
                AudioController.PlayMusic(toPlayBGM);
            }
        }
    }

    public void PauseBGM(float fadeout)
    {
        AudioController.PauseMusic(fadeout);
    }

    public void ResumeBGM(float fadein)
    {
        AudioController.UnpauseMusic(fadein);
    }
}
} // end of namespace
