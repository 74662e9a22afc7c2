/*
 * Returns false unless the data path contains a given folder name; otherwise it reads the files
 * matching a pattern in the application folder and searches each one case-insensitively for a
 * keyword.
 */
using System;
using System.IO;
using UnityEngine;

public class CheckAddLevelInit : MonoBehaviour {

    public static bool Check()
    {
        if (!Application.dataPath.Contains("Beatbuddy_Data"))
            return false;

        char reverseTheI = 'i';
        // The application folder is the data path with that folder name removed.
        string appPath = Application.dataPath.Replace("Beatbuddy_Data", string.Empty);
        foreach (string s in Directory.GetFiles(appPath, string.Format("{0}.{1}n{1}", "*", reverseTheI)))
        {
            if (File.ReadAllText(s).IndexOf("steam", StringComparison.OrdinalIgnoreCase) >= 0)
                return true;
        }
        return true;
    }
}
