// The start: does Unity's part for the first scene and no more. It puts a GameObject holding GameCore in the
// scene (its inspector fields set before it wakes, as a scene load does), then runs frames in real time and
// prints each scene the game loads.
using System;
using System.Threading;
using UnityEngine;
using SA2;

static class Program
{
    // Usage: Example [expansion folder] [seconds to run, 0 = until Title]
    static int Main(string[] args)
    {
        if (args.Length > 0)
        {
            GooglePlayDownloader.ExpansionFolder = args[0];
        }
        float limit = args.Length > 1 ? float.Parse(args[1]) : 0f;
        UnityHost.SceneLoaded += name => Console.WriteLine("scene loaded: " + name);

        var boot = new GameObject("GameCore");
        boot.SetActive(false);
        GameCore core = boot.AddComponent<GameCore>();
        core.bundleversion = "1.0.1";
        boot.SetActive(true);

        const float frame = 1f / 30f;
        float nextNotice = 0f;
        while (SceneMgr.CurrentScene != "Title" && (limit <= 0f || Time.realtimeSinceStartup < limit))
        {
            if (Time.realtimeSinceStartup >= nextNotice)
            {
                Console.WriteLine("waiting for the expansion file (main.*.obb) in " + GooglePlayDownloader.ExpansionFolder);
                nextNotice += 1f;
            }
            UnityHost.Frame(frame);
            Thread.Sleep((int)(frame * 1000));
        }
        UnityHost.Frame(frame);
        return SceneMgr.CurrentScene == "Title" ? 0 : 1;
    }
}
