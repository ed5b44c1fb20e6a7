using System.IO;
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
