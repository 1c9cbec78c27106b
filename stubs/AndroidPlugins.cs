// Stand-ins for the game's three Android Java plugins (clipboard, local notification, image handler), reached through AndroidJavaObject; their effects go to files in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace com.zenlaren.clipboard
{
    public class Clipboard
    {
        /// <summary>The clipboard: clipboard.txt holds the last copied text.</summary>
        public void copy(string text)
        {
            File.WriteAllText(PluginFiles.PathOf("clipboard.txt"), text ?? "");
        }
    }
}

namespace jp.co.melvobex.notification
{
    public class LocalNotification
    {
        private const string FileName = "notifications.txt";

        /// <summary>Schedules one notification per id: a line "id\tdue\ttitle\tmessage" in notifications.txt, due as local ISO date-time.</summary>
        public void sendNotification(int seconds, int id, string title, string message)
        {
            List<string> lines = OtherLines(id);
            string due = DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            lines.Add(id.ToString(CultureInfo.InvariantCulture) + "\t" + due + "\t" + PluginFiles.OneLine(title) + "\t" + PluginFiles.OneLine(message));
            File.WriteAllLines(PluginFiles.PathOf(FileName), lines);
        }

        public void clearNotification(int id)
        {
            File.WriteAllLines(PluginFiles.PathOf(FileName), OtherLines(id));
        }

        private static List<string> OtherLines(int id)
        {
            var kept = new List<string>();
            string path = PluginFiles.PathOf(FileName);
            if (!File.Exists(path)) return kept;
            string prefix = id.ToString(CultureInfo.InvariantCulture) + "\t";
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Length > 0 && !line.StartsWith(prefix, StringComparison.Ordinal)) kept.Add(line);
            }
            return kept;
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
            if (!File.Exists(path))
            {
                Debug.Log("ImageHandlerPlugin.save: no image at " + path);
                return;
            }
            string folder = PluginFiles.PathOf("Pictures");
            Directory.CreateDirectory(folder);
            File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), true);
        }

        /// <summary>The share sheet: appends "path\ttext" to shared.txt.</summary>
        public void share(string path, string text)
        {
            File.AppendAllText(PluginFiles.PathOf("shared.txt"), PluginFiles.OneLine(path) + "\t" + PluginFiles.OneLine(text) + "\n");
        }
    }
}

namespace UnityEngine
{
    internal static class PluginFiles
    {
        public static string PathOf(string name)
        {
            string folder = Application.persistentDataPath;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        // Tabs and line breaks would split the line-per-entry files, so they become spaces.
        public static string OneLine(string s)
        {
            return (s ?? "").Replace("\r\n", " ").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }
    }
}
