// Stand-in for Audio Toolkit's AudioController (in namespace SA2, where the game names it): plays sounds and music by audio ID as AudioObjects; asking for it makes one when the scene has none.
using UnityEngine;

namespace SA2
{
    public class AudioController : SingletonMonoBehaviour<AudioController>
    {
        public AudioCategory[] AudioCategories = new AudioCategory[0];
        public float musicCrossFadeTime_Out;
        public bool UnloadAudioClipsOnDestroy;

        private AudioObject currentMusic;

        public static AudioObject Play(string audioID)
        {
            if (Instance == null)
            {
                return null;
            }
            return Play(audioID, Instance.transform.position, null);
        }

        public static AudioObject Play(string audioID, Vector3 worldPosition)
        {
            return Play(audioID, worldPosition, null);
        }

        public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj)
        {
            if (Instance == null)
            {
                return null;
            }
            return Instance.Create(audioID, worldPosition, parentObj, false);
        }

        // Stops the music playing and starts this one; an empty ID only stops it.
        public static AudioObject PlayMusic(string audioID)
        {
            AudioController controller = Instance;
            if (controller == null)
            {
                return null;
            }
            // The old track stops at once here. The toolkit fades it out over
            // musicCrossFadeTime_Out, which this stub never reads.
            if (controller.currentMusic != null)
            {
                controller.currentMusic.Stop();
                controller.currentMusic = null;
            }
            if (string.IsNullOrEmpty(audioID))
            {
                return null;
            }
            controller.currentMusic = controller.Create(audioID, controller.transform.position, controller.transform, true);
            return controller.currentMusic;
        }

        // The music track playing or paused, or null.
        public static AudioObject GetCurrentMusic()
        {
            AudioController controller = Instance;
            if (controller == null || controller.currentMusic == null || controller.currentMusic.IsStopped())
            {
                return null;
            }
            return controller.currentMusic;
        }

        // No fades here: pausing and unpausing take effect at once.
        public static void PauseMusic(float fadeOut)
        {
            AudioObject music = GetCurrentMusic();
            if (music != null)
            {
                music.Pause();
            }
        }

        public static void UnpauseMusic(float fadeIn)
        {
            AudioObject music = GetCurrentMusic();
            if (music != null)
            {
                music.Unpause();
            }
        }

        /// <summary>
        /// Any ID gets an object here, even one that no category lists; that object then has volume
        /// 1. The toolkit looks the ID up among its audio items, and for an unknown ID it warns and
        /// gives null.
        /// </summary>
        AudioObject Create(string audioID, Vector3 worldPosition, Transform parentObj, bool music)
        {
            GameObject go = new GameObject("AudioObject " + audioID);
            if (parentObj != null)
            {
                go.transform.parent = parentObj;
            }
            go.transform.position = worldPosition;
            AudioObject audio = go.AddComponent<AudioObject>();
            audio.audioID = audioID;
            audio.isMusic = music;
            audio.category = FindCategory(audioID);
            return audio;
        }

        AudioCategory FindCategory(string audioID)
        {
            foreach (AudioCategory category in AudioCategories)
            {
                if (System.Array.IndexOf(category.audioIDs, audioID) >= 0)
                {
                    return category;
                }
            }
            return null;
        }
    }
}
