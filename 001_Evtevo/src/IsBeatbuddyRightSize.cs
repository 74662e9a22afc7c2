/*
 * Reports whether the executable next to the data folder exists and measures between 11,000,000
 * and 13,000,000 bytes, exclusive.
 */
using System.IO;

public class IsBeatbuddyRightSize
{
    public static bool IsOk()
    {
        var path = UnityEngine.Application.dataPath.Replace("_Data", ".exe");

        var size = File.Exists(path) ? new FileInfo(path).Length : 0;

        return File.Exists(path) && size > 11000000 && size < 13000000;
    }
}
