// Stand-in for NativeGallery (device photo gallery plugin): working replacement; the gallery is a folder under the persistent data path.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves images into &lt;Application.persistentDataPath&gt;/Gallery/&lt;album&gt;/&lt;filename&gt;.
/// A "{0}" in the file name is replaced by the first number (1, 2, ...) that gives a new file.
/// </summary>
public static class NativeGallery
{
    /// <summary>Result of a gallery call.</summary>
    public enum Permission
    {
        Denied = 0,
        Granted = 1
    }

    /// <summary>Told when a save ends: error is null on success.</summary>
    public delegate void MediaSaveCallback(string error);

    /// <summary>Writes the bytes into the album folder. Granted when written, Denied when the write failed.</summary>
    public static Permission SaveImageToGallery(byte[] mediaBytes, string album, string filename, MediaSaveCallback callback = null)
    {
        string error = null;
        try
        {
            string dir = Path.Combine(Application.persistentDataPath, "Gallery", album);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, filename);
            if (filename.Contains("{0}"))
            {
                int n = 1;
                do
                {
                    path = Path.Combine(dir, filename.Replace("{0}", n.ToString()));
                    n++;
                } while (File.Exists(path));
            }
            File.WriteAllBytes(path, mediaBytes);
            Debug.Log("[Gallery] saved " + path);
        }
        catch (Exception e)
        {
            error = e.Message;
            Debug.LogError("[Gallery] save failed: " + error);
        }
        if (callback != null) callback(error);
        return error == null ? Permission.Granted : Permission.Denied;
    }
}
