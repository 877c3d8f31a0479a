/*
 * Static cheat flags for a debug console. The star count is kept or returned only while
 * DebugConsole.Instance exists; otherwise reads give 0 and writes are dropped.
 */
using UnityEngine;
using Opencoding.Console;

public class UphillRushConsoleCommands : MonoBehaviour
{
    public static CheatStatus CHEAT_ADS_STATE;

    public static CheatStatus CHEAT_SHOW_SCORE;

    private static int starCountCheatValue = 0;

    public static int StarCountCheatValue
    {
        get
        {
            if (DebugConsole.Instance == null)
            {
                return 0;
            }

            return starCountCheatValue;
        }

        set
        {
            if (DebugConsole.Instance == null)
            {
                return;
            }

            starCountCheatValue = value;
        }
    }

    private enum ShaderQualitySetting
    {
        LOW,
        HIGH
    }
}
