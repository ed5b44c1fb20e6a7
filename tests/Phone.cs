using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;

/// <summary>
/// A phone for one test: its own save folder, system language and sensors. Each Start runs the program from its title,
/// as the README's start command does, with the commands typed; the save stays for the next start.
/// </summary>
public class Phone
{
    public string DataPath { get; } = Directory.CreateTempSubdirectory().FullName;
    public SystemLanguage Language { get; set; } = SystemLanguage.English;
    public bool Gyro { get; set; } = true;

    /// <summary>The commands that take a returning player from the title into stage select.</summary>
    public const string ToStageSelect = "tap TapStart\npermission allow\nwait 1\n";

    /// <summary>The commands that connect the controller and turn VR on in stage select.</summary>
    public const string InVR = "controller on\ntap ControllerState\ntap VROn\nwait 1\n";

    /// <summary>The commands that open the menu in stage select and go to <paramref name="screen"/> (Customize, Shop, Option, Help).</summary>
    public static string ToMenu(string screen) => ToStageSelect + "tap MenuButton\ntap " + screen + "\nwait 1\n";

    /// <summary>A returning player's phone with this money and these machines released, each at its base speed and turn.</summary>
    public static Phone Returning(int money, params bool[] released)
    {
        var phone = new Phone();
        float[][] bases = { new float[] { 100, 3 }, new float[] { 120, 4 }, new float[] { 150, 5 } };
        new SaveData
        {
            IsFirstPlay = false,
            Money = money,
            PlayerModelRelease = released.ToList(),
            MachineAbility = released.Select((r, i) => r ? new List<float> { bases[i][0], bases[i][1], bases[i][0], bases[i][1] } : new List<float> { 0, 0, 0, 0 }).ToList(),
        };
        PlayerPrefs.Save();
        return phone;
    }

    /// <summary>The phone's save folder is in use from here on, so a test can write a SaveData before the first start.</summary>
    public Phone()
    {
        Host.Reset();
        Application.persistentDataPath = DataPath;
        PlayerPrefs.Reload();
    }

    /// <summary>Starts the program, types the commands and returns what it printed.</summary>
    public string Start(string commands)
    {
        Host.Reset();
        Application.persistentDataPath = DataPath;
        PlayerPrefs.Reload();
        Application.systemLanguage = Language;
        Application.OpenedURLs.Clear();
        Application.IsQuitRequested = false;
        RuntimePermissionHelper.Granted.Clear();
        RuntimePermissionHelper.Requested.Clear();
        AndroidJavaObject.DeviceSensors.Clear();
        if (Gyro) AndroidJavaObject.DeviceSensors.UnionWith(new[] { 4, 16 });
        var output = new StringWriter();
        new Commands(output).Run(new StringReader(commands));
        return output.ToString();
    }
}
