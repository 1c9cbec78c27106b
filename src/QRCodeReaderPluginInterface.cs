/*
 * Opens the QR code reader by instantiating a prefab from Resources. The caller's GameObject is
 * handed to the prefab's BarcodeCam as its callback target, and the prefab's canvas is bound to
 * the main camera.
 */
using UnityEngine;

public class QRCodeReaderPluginInterface
{
    private static void _showReader( GameObject callbackObject )
    {
        GameObject canvasPrefab = (GameObject)Resources.Load( "Prefab/QRCodeReaderForAndroid" );
        GameObject obj = GameObject.Instantiate( canvasPrefab );
        BarcodeCam barcodeCam = obj.GetComponent<BarcodeCam>();
        barcodeCam.callbackObject = callbackObject;
        Canvas canvas = obj.GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
    }

    public static void showReader(GameObject callbackObject)
    {
        _showReader( callbackObject );
    }

    public static void closeReader()
    {
    }
}
