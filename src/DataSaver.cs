/*
 * Holds run progress in static fields, so values last across scene loads for the whole run of the
 * app. DataReset, EndL1 and EndL2 read and write them, and the save files carry them.
 */
using UnityEngine;

public class DataSaver : MonoBehaviour
{
    public static int ending;
    public static int onLevel = 1;
    public static bool perfection = true;
    public static bool baublesPerf = true;
    public static bool deathsPerf = true;

    public static string shame = "caused horrible glitches in the game (because this message is never supposed to display)";

    /// <summary>
    /// Set to true only when that level ended with all baubles and no deaths.
    /// </summary>
    public static bool l1p = true;
    public static int l1b; // 'b' = baubles
    public static int l1d; // 'd' = deaths

    public static bool l2p = true;
    public static int l2b;
    public static int l2d;

    public static bool l3p = true;
    public static int l3b;
    public static int l3d;

    public static bool l4p = true;
    public static int l4b;
    public static int l4d;

    public static float musicVolume = 1f;
}
