// Stand-in for the Google Play OBB downloader plugin: the expansion folder is a setting of the host, and the
// main OBB is found only when its file ("main.<version>.<package>.obb") is in that folder. Nothing is downloaded.
using System.IO;
using System.Linq;

public static class GooglePlayDownloader
{
    /// <summary>Set by the host: the folder Android keeps the app's expansion files in.</summary>
    public static string ExpansionFolder { get; set; } = Path.Combine(Path.GetTempPath(), "SA2", "obb");

    /// <summary>How many times the game asked for the download.</summary>
    public static int FetchCount { get; set; }

    public static string GetExpansionFilePath()
    {
        return ExpansionFolder;
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (!Directory.Exists(expansionFilePath))
        {
            return null;
        }
        return Directory.GetFiles(expansionFilePath, "main.*.obb").FirstOrDefault();
    }

    public static void FetchOBB()
    {
        FetchCount++;
    }
}
