/*
 * Moves one save blob named UserData between the device and a cloud store: Google Play saved-game
 * snapshots on Android, the iCloud key-value store on iOS, and a local file in the editor. Fetch
 * and Upload each keep the caller's callback in a static field. The platform paths or their async
 * handlers then invoke it with either a parsed SaveFileInfo (or null) or a success flag. Because
 * these fields are shared, a second Fetch or Upload started before the first finishes replaces the
 * earlier callback. When CanUseCloud is false, both calls return without calling back.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using SA.Common.Pattern;

namespace SA2 {
// Calling make sure to enable cloud accessibility on each platform's developer center account, and change in the Game Setting file.
public class CloudMgr
{
    /// <summary>
    /// Synchronize asks iOS to reconcile the key-value store with iCloud before Fetch reads it.
    /// Other platforms need no setup.
    /// </summary>
    public static void Init() {
        switch (Application.platform) {
        case RuntimePlatform.IPhonePlayer:
            SA.iOS.Foundation.ISN_NSUbiquitousKeyValueStore.Synchronize();
            break;
        }
    }

    /// <summary>
    /// Fetch latest cloud game save and give to caller through delegate method. Note it could be blocking call.
    /// </summary>
    /// <param name="receiver">Receiver.</param>
    static System.Action<SaveFileInfo> onFetched;
    /// <summary>
    /// Android subscribes to both events before loading the list, because the first handler starts
    /// the snapshot load that raises the second.
    /// </summary>
    public static void Fetch(System.Action<SaveFileInfo> receiver) {
        if (!CanUseCloud())
            return;
        Debug.Log("start to fetch games!");

        onFetched = receiver;
        switch (Application.platform) {
        case RuntimePlatform.Android:
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
            break;
        case RuntimePlatform.IPhonePlayer:
            // Latest "UserData" only.
            {
            string dataName = "UserData";
                SA.iOS.Foundation.ISN_NSKeyValueObject obj = SA.iOS.Foundation.ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(dataName);
                if (obj != null) {
                    // The stored value is read as Base64 text and decoded back to the raw save
                    // bytes before parsing.
                    byte[] saveData = System.Convert.FromBase64String(obj.StringValue);
                    SaveFileInfo saveFile = SaveDataMgr.GetSaveFileInfo(saveData);
                    onFetched(saveFile);
                } else {
                    onFetched(null);
                    onFetched = null;
                }
            }
            break;
        case RuntimePlatform.WindowsEditor:
        case RuntimePlatform.OSXEditor:
            // to local cloud file
            {
                // The editor builds the local file name from UserData and the _cloud suffix, the
                // same name Upload writes.
                string filename = Util.AppendString("UserData", "_cloud");
                SaveFileInfo saveFile = SaveDataMgr.GetSaveFileInfo(filename);
                onFetched(saveFile);
                onFetched = null;
            }
            break;
        }
    }

    /// <summary>
    /// Unsubscribes itself so it fires once per Fetch. Only the first snapshot in the returned list
    /// is loaded.
    /// </summary>
    static void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
        if(res.IsSucceeded) {
            Debug.Log("Success, Available Game Saves Load succeed");
            if(GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0) {
                GP_SnapshotMeta meta = GooglePlaySavedGamesManager.Instance.AvailableGameSaves[0];
                GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(meta.Title);
            } else {
                // No snapshot will load, so the pending save-loaded handler is removed here before
                // null is reported.
                GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
                onFetched(null);
                onFetched = null;
            }
        } else {
            Debug.Log("Fail, Available Game Saves Load failed");
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
            onFetched(null);
            onFetched = null;
        }
    }


    static void ActionGameSaveLoaded(GP_SpanshotLoadResult res) {
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
        Debug.Log("ActionGameSaveLoaded: " + res.Message);
        if(res.IsSucceeded) {
            // The raw snapshot bytes are parsed into a SaveFileInfo and handed to the Fetch
            // receiver.
            SaveFileInfo saveFile = SaveDataMgr.GetSaveFileInfo(res.Snapshot.bytes);
            onFetched(saveFile);
        } else {
            onFetched(null);
            onFetched = null;
        }
        SA_StatusBar.text = "Games Loaded: " + res.Message;
    }

    /// <summary>
    /// Picks the newest Game Center saved game named UserData, then loads its data.
    /// HandleActionDataLoaded delivers that result to onFetched.
    /// </summary>
    private static void HandleActionSavesFetched (SA.iOS.GameKit.ISN_GKSavedGameFetchResult res)  {
        if(res.IsSucceeded)  {
            SA.iOS.GameKit.ISN_GKSavedGame latestState = null;
            string dataName = "UserData";

            foreach (SA.iOS.GameKit.ISN_GKSavedGame item in res.SavedGames) {
                if (dataName == item.Name) {
                    if (latestState != null) {
                        // On an equal ModificationDate the earlier item in the list is kept, since
                        // only a strictly later date replaces it.
                        if (item.ModificationDate.CompareTo(latestState.ModificationDate) <= 0)
                            continue;
                    }
                    latestState = item;
                }
            }
            if(latestState != null) {
                Debug.Log("success to fetch " + latestState.Name);
                SA.iOS.GameKit.ISN_GKSavedGame state = latestState;
                SA.iOS.GameKit.ISN_GKLocalPlayer.LoadGameData(state, HandleActionDataLoaded);
            } else {
                onFetched(null);
                onFetched = null;
            }
        } else {
            Debug.LogError("failed to fetch : " + res.Error.Message + " with code " + res.Error.Code);
            onFetched(null);
            onFetched = null;
        }
    }

    private static void HandleActionDataLoaded (SA.iOS.GameKit.ISN_GKSavedGameLoadResult res)  {
        if(res.IsSucceeded)  {
            SaveFileInfo saveFile = SaveDataMgr.GetSaveFileInfo(res.BytesArrayData);
            onFetched(saveFile);
        } else {
            Debug.LogError("failed to load : " + res.Error.Message + " with code " + res.Error.Code);
            onFetched(null);
        }
        // Cleared after both outcomes so this callback cannot be invoked a second time.
        onFetched = null;
    }
       
    /// <summary>
    /// Upload Tree Data (SaveFileInfo). Note it could be blocking call.
    /// </summary>
    /// <param name="receiver">Receiver.</param>
    static System.Action<bool> onEndUpload;
    /// <summary>
    /// The receiver gets true or false when the save finishes. It is not called at all if
    /// GetUserData returns null, or on Android when GameCore.Instance is null.
    /// </summary>
    public static void Upload(System.Action<bool> receiver) {
        if (!CanUseCloud())
            return;

        byte[] data = SaveDataMgr.GetUserData ();
        if (data != null) {
            Debug.Log ("start to save game");
            Debug.Log ("Save Data Bytes : " + data.Length.ToString ());
            onEndUpload = receiver;
            switch (Application.platform) {
            case RuntimePlatform.Android:
                // The upload runs as a coroutine because the screenshot has to wait until the end
                // of the frame.
                if (GameCore.Instance != null)
                    GameCore.Instance.StartCoroutine(CloudMgr.MakeScreenshotAndSaveGameData(data));
                break;
            case RuntimePlatform.IPhonePlayer:
                {
                    string dataName = "UserData";
                    SA.iOS.Foundation.ISN_NSUbiquitousKeyValueStore.SetBytes(dataName, data);
                    // The key-value store write gives no result here, so success is reported right
                    // away.
                    onEndUpload(true);
                    onEndUpload = null;
                }
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                // to local cloud file
                {
                    string filename = Util.AppendString("UserData", "_cloud");
                    SaveDataMgr.SaveLocalCloud(filename, data);
                    onEndUpload(true);
                    onEndUpload = null;
                }
                break;
            }
        } else {
            Debug.Log ("fail to get user data");
        }
    }

    /// <summary>
    /// Captures the screen as the snapshot's cover image, then uploads the data as a new Google
    /// Play snapshot named UserData.
    /// </summary>
    static IEnumerator MakeScreenshotAndSaveGameData (byte[] data) //Screenshot Method.
    {
        // We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        Screenshot.Apply();

        string file_name = "UserData";
        // Subscribed before CreateNewSnapshot so that the save result reaches
        // HandleActionGameSaved.
        GooglePlaySavedGamesManager.ActionGameSaveResult += HandleActionGameSaved;
        long _playTime = 0;
        SaveFileInfo _info = SaveDataMgr.GetSaveFileInfo(data);
        // The save's own timestamp, as a Windows file time, is passed in the play-time slot. It
        // stays 0 when the data cannot be parsed.
        if (_info != null) _playTime = _info.SavedTime.ToFileTime();
        Debug.Log("Play Time : " + _playTime.ToString());
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(file_name, "Save GameData.", Screenshot, data, _playTime);
        Debug.Log("==== Success Upload Save File");
        // The screenshot texture is destroyed right after the snapshot call to free its memory.
        MonoBehaviour.DestroyImmediate(Screenshot);
    }

    /// <summary>
    /// Handles the Android save result: unsubscribes itself, then reports through OnGameSaved.
    /// </summary>
    static void HandleActionGameSaved(GP_SpanshotLoadResult res) {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaved;
        OnGameSaved(res.IsSucceeded);
    }

    /// <summary>
    /// Handles the Game Center save result by forwarding the flag, without touching any event.
    /// </summary>
    static void HandleActionGameSaved (SA.iOS.GameKit.ISN_GKSavedGameSaveResult res)  {
        OnGameSaved(res.IsSucceeded);
    }

    /// <summary>
    /// Delivers the outcome to the Upload receiver and clears it, so a later Upload starts fresh.
    /// </summary>
    static void OnGameSaved(bool succeeded){
        if (succeeded)  {
            onEndUpload(true);
            Debug.Log("success to save game");
        } else {
            onEndUpload(false);
            Debug.Log("failed to save game");
        }
        onEndUpload = null;
    }

    // this should be called after getting network connection result.
    public static bool CanUseCloud () {
        // Fetch and Upload both test this first, so cloud access depends only on GameCore's
        // connection check.
        return GameCore.IsConnected();
    }
}
} // end of namespace
