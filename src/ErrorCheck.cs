/*
 * Appends a stage's result and time to a per-stage text file under persistentDataPath; Awake
 * destroys the object at once, and LogResult calls compile only when the Debug symbol is defined.
 */
using UnityEngine;
using System.IO;
using System.Diagnostics;
using Util.Singleton;

public class ErrorCheck : SingletonMonoBehaviour<ErrorCheck>
{
    private string FilePath;
    private string ResultFilePath;
    private string DirectoryPath = "Log";
    private string ResultDirectoryPath = "Result";


    protected override void Awake()
    {
        Destroy(gameObject);
    }

    [Conditional("Debug")]
    public void LogResult(int time, string result, int stageNum )
    {
        // time is in seconds: 125 gives 2 minutes 5 seconds.
        int min = time / 60;
        int sec = time % 60;

        // The field is reassigned each call, but Path.Combine returns its second argument when
        // that is rooted, so later calls keep the same folder.
        ResultDirectoryPath = Path.Combine(Application.persistentDataPath, ResultDirectoryPath);
        if (!Directory.Exists(ResultDirectoryPath))
        {
            Directory.CreateDirectory(ResultDirectoryPath);
        }


        // stageNum counts from zero, so stage 0 writes Stage1.txt.
        ResultFilePath = Path.Combine(ResultDirectoryPath, string.Format("Stage{0}.txt", (stageNum+1)));

        
        File.AppendAllLines(ResultFilePath, new[]
        {
             string.Format("Stage{0} : {1}", (stageNum + 1),result),
             string.Format("Time : {0}分{1}秒",min,sec),
             string.Empty,
        });

    }
}
