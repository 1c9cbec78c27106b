/*
 * Lazily creates a single Java image-handler object and forwards to it by path. save passes a
 * temporary image path to its save method. share passes that path together with text to its share
 * method. The public methods only delegate to the private ones.
 */
using UnityEngine;

public class ImageHandlerPluginInterface
{
    private static AndroidJavaObject imageHandlerPluginInstance;

    public static AndroidJavaObject ImageHandlerPluginInstance 
    {
        get
        {
            if (imageHandlerPluginInstance == null)
            {
                imageHandlerPluginInstance = new AndroidJavaObject("jp.zenlaren.imagehandler.ImageHandlerPlugin");
            }

            return imageHandlerPluginInstance;
        }
    }

    private static void _save(string tempImagePath)
    {
        ImageHandlerPluginInstance.Call("save", tempImagePath);
    }

    private static void _share(string tempImagePath,string shareText)
    {
        // The path and the share text are sent to Java in that order as two string arguments.
        ImageHandlerPluginInstance.Call("share", tempImagePath,shareText);
    }

    public static void save(string tempImagePath)
    {
        _save(tempImagePath);
    }

    public static void share(string tempImagePath, string shareText)
    {
        _share(tempImagePath,shareText);
    }
}
