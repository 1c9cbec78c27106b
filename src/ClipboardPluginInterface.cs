/*
 * Lazily creates one Java clipboard object and reuses it, so Unity code on Android can copy a
 * string by calling that object's copy method through the JNI bridge.
 */
using UnityEngine;

public class ClipboardPluginInterface
{
    private static AndroidJavaObject clipboardPluginInstance;

    public static AndroidJavaObject ClipboardPluginInstance
    {
        get
        {
            if (clipboardPluginInstance == null)
            {
                clipboardPluginInstance = new AndroidJavaObject("com.zenlaren.clipboard.Clipboard");
            }

            return clipboardPluginInstance;
        }
    }

    private static void _copy(string str)
    {
        ClipboardPluginInstance.Call("copy", str);
    }

    public static void copy(string str)
    {
        _copy(str);
    }
}
