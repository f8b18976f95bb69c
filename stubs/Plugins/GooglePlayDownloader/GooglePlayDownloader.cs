// Stand-in for the Google Play OBB downloader plug-in: there is no external storage for expansion files here, so no expansion path and no OBB files.
using System;
using System.IO;

public static class GooglePlayDownloader
{
    // The folder where expansion files live; null when there is no such storage (as here).
    public static string GetExpansionFilePath()
    {
        return null;
    }

    // The main expansion file in that folder, or null when there is none.
    public static string GetMainOBBPath(string expansionFilePath)
    {
        return findObb(expansionFilePath, "main.");
    }

    // The patch expansion file in that folder, or null when there is none.
    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return findObb(expansionFilePath, "patch.");
    }

    public static void FetchOBB()
    {
        Console.WriteLine("[GooglePlayDownloader] FetchOBB(): no store to download expansion files from");
    }

    static string findObb(string folder, string prefix)
    {
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            return null;
        foreach (string file in Directory.GetFiles(folder, prefix + "*.obb"))
            return file;
        return null;
    }
}
