// Stand-in for the mobile store's expansion-file downloader plugin (GooglePlayDownloader): finds expansion files already on disk; there is no store to download from.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    /// <summary>The folder expansion files are kept in, or null when there is no storage for them.</summary>
    public static string GetExpansionFilePath()
    {
        if (!RunningOnAndroid()) return null;
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "main.");
    }

    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "patch.");
    }

    /// <summary>Asks the store for the expansion files; no store answers here, so none arrive.</summary>
    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: no store to fetch expansion files from");
    }

    static string FindObb(string expansionFilePath, string prefix)
    {
        if (expansionFilePath == null || !Directory.Exists(expansionFilePath)) return null;
        foreach (string file in Directory.GetFiles(expansionFilePath, prefix + "*.obb"))
            return file;
        return null;
    }
}
