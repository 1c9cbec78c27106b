/*
 * Static helpers for Unix time conversion, network reachability checks and debug-only logging,
 * plus two layout constants.
 */
using System;
using UnityEngine;

public class Utils : MonoBehaviour
{
    public const float CANVAS_HEIGHT = 1136f;

    public const float MOTION_RECT_HEIGHT = 454.4f;

    /// <summary>
    /// Its Kind is Unspecified; DateTime subtraction ignores Kind, so it acts as the UTC epoch
    /// against the value converted to UTC below.
    /// </summary>
    private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

    public static long GetUnixTime(DateTime targetTime)
    {
        targetTime = targetTime.ToUniversalTime();
        // The cast drops fractional seconds, so 10.9 seconds gives 10.
        return (long) (targetTime - UNIX_EPOCH).TotalSeconds;
    }

    public static DateTime GetTimeFromUnixTime(long unixTime)
    {
        // The result is in local time, e.g. 86400 gives one day after the UTC epoch, shifted to
        // the device's time zone.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
    }

    public static bool IsReachable()
    {
        // Reports only whether a network route exists, not whether any server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// デバック用のログ出力。リリース時には出力しない
    /// </summary>
    /// <param name="message">Message.</param>
    public static void Log(System.Object message)
    {
        // リリース時は出力しない
        if (Debug.isDebugBuild)
        {
            // Debug.isDebugBuild is also true in the editor, so logging happens there as well as
            // in development builds.
            Debug.Log(message);
        }
    }
}
