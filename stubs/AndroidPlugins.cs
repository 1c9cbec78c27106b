// Stand-ins for the game's three Android Java plugins (clipboard, local notification, image
// handler), reached through AndroidJavaObject; their effects go to files in persistentDataPath.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.zenlaren.clipboard
{
    public class Clipboard
    {
        /// <summary>The clipboard: clipboard.txt holds the last copied text.</summary>
        public void copy(string text)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "clipboard.txt"), text);
        }
    }
}

namespace jp.co.melvobex.notification
{
    /// <summary>One pending notification per id, a line "id\tdue\ttitle\tmessage" in notifications.txt.</summary>
    public class LocalNotification
    {
        private static string file { get { return Path.Combine(Application.persistentDataPath, "notifications.txt"); } }

        public void sendNotification(int seconds, int id, string title, string message)
        {
            string due = DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            File.WriteAllLines(file, OtherLines(id).Append(id + "\t" + due + "\t" + title + "\t" + message));
        }

        public void clearNotification(int id)
        {
            File.WriteAllLines(file, OtherLines(id));
        }

        private static string[] OtherLines(int id)
        {
            return File.Exists(file) ? File.ReadAllLines(file).Where(line => !line.StartsWith(id + "\t")).ToArray() : new string[0];
        }
    }
}

namespace jp.zenlaren.imagehandler
{
    public class ImageHandlerPlugin
    {
        /// <summary>The photo gallery: copies the image into Pictures/ under the same file name.</summary>
        public void save(string path)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Pictures")).FullName;
            File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), true);
        }

        /// <summary>The share sheet: appends "path\ttext" to shared.txt.</summary>
        public void share(string path, string text)
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "shared.txt"), path + "\t" + text + "\n");
        }
    }
}
