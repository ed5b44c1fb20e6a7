/*
 * Flies stages from saves written by AtStage, then checks the printed output and a freshly read
 * SaveData. The checks cover clears, crashes, stars and money, the progress gauge, replay start,
 * pause, support line colour, the failed result panel and VR steering. AtStage writes the save
 * before Start, so the run begins at the chosen stage. Stars, At and Fill turn the printed show
 * and image lines into counts, positions and fill amounts.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>From the title into the chosen stage, up to the end of its countdown.</summary>
    private const string ToFlight = Phone.ToStageSelect + "tap StartButton\nwait 3.6\n";

    /// <summary>Steers the machine 45 degrees to the right, as an even stage's course turns.</summary>
    private const string SteerRight = "press 1334 375\nrelease\n";

    /// <summary>A returning player's phone at <paramref name="stage"/>, the stages up to it unlocked, machine 0 at this speed.</summary>
    private static Phone AtStage(int stage, float speed = 100, bool supportLine = true, int replayTime = 0)
    {
        // Constructing the phone first points the save folder at it, so the SaveData below is
        // written there.
        var phone = new Phone();
        // The values set in this initializer are what the save keeps. PlayerPrefs.Save then
        // commits them before the first Start.
        new SaveData
        {
            IsFirstPlay = false,
            NowStage = stage,
            StageReleaseInfo = Enumerable.Range(1, 10).Select(s => s <= stage).ToList(),
            MachineAbility = new List<List<float>> { new List<float> { 100, 3, speed, 3 }, new List<float> { 0, 0, 0, 0 }, new List<float> { 0, 0, 0, 0 } },
            IsSupportLine = supportLine,
            ReplayTime = replayTime,
        };
        PlayerPrefs.Save();
        return phone;
    }

    /// <summary>
    /// Counts only stars printed as shown, so hidden stars do not add to the total.
    /// </summary>
    private static int Stars(string output) => Regex.Matches(output, "Star\\d shown").Count;

    /// <summary>
    /// Escaping is needed because names such as Player0(Clone) contain parentheses. The list keeps
    /// print order, so tests compare earlier and later positions by index.
    /// </summary>
    private static List<Vector3> At(string output, string name) =>
        Regex.Matches(output, Regex.Escape(name) + " shown at \\(([-\\d.]+), ([-\\d.]+), ([-\\d.]+)\\)")
            .Select(m => new Vector3(F(m.Groups[1].Value), F(m.Groups[2].Value), F(m.Groups[3].Value))).ToList();

    /// <summary>
    /// Uses the invariant culture, so the printed decimal points parse whatever the system locale.
    /// </summary>
    private static float F(string number) => float.Parse(number, CultureInfo.InvariantCulture);

    /// <summary>The fill of the first image shown: the failed panel's progress gauge.</summary>
    private static float Fill(string output) => F(Regex.Match(output, "fill ([\\d.]+)").Groups[1].Value);

    [Fact]
    public void APlayerFliesStageOneToTheGoalAndGoesOnToStageTwo()
    {
        // Stage 1 is straight, so ten seconds of flight reach the goal before NextButton loads
        // stage 2.
        var output = AtStage(1).Start(ToFlight + "wait 10\ntexts\nsound\nshow Star0\nshow Star1\nshow Star2\ntap NextButton\nwait 1\nscene\n");

        Assert.Contains("played: Select, Select, Count, Count, Count, Go, Clear", output);
        Assert.Contains("TimeText: 0:9", output);
        Assert.Contains("GetMoneyText: 300", output);
        Assert.Equal(3, Stars(output));
        Assert.Contains("scene Player (loaded: DontDestroyOnLoad, Player, Stage2)", output);
        var save = new SaveData();
        // Stage 1's counts are at index 0 and stage 2 is unlocked and marked new at index 1. Three
        // stars pay 300.
        Assert.Equal((300, 1, 1, true, true, true, 2), (save.Money, save.PlayNum[0], save.ClearNum[0], save.ClearInfo[0], save.StageReleaseInfo[1], save.NewStageInfo[1], save.NowStage));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EveryStageLeadsToItsGoalStraightOrSteered()
    {
        var commands = Phone.ToStageSelect + "tap StartButton\n";
        // Even stages turn, so they are steered right after the countdown. Each stage gets 20
        // seconds to reach its goal, and there is no NextButton after stage 10.
        for (int stage = 1; stage <= 10; stage++) commands += "wait 3.6\n" + (stage % 2 == 0 ? SteerRight : "") + "wait 20\n" + (stage < 10 ? "tap NextButton\n" : "");

        AtStage(1).Start(commands);

        // All ten stages flown in one start must be marked cleared.
        Assert.All(new SaveData().ClearInfo, Assert.True);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(35, true, 2, 200)]
    [InlineData(20, true, 1, 100)]
    [InlineData(100, false, 3, 450)]
    public void StarsAndMoneyGoByTheClearTimeAndWithoutTheSupportLineMoneyIsHalfAsMuchAgain(float speed, bool supportLine, int stars, int money)
    {
        // The 47 second wait leaves time for the slowest machine to finish. Speed 35 earns 2 stars
        // and 200, and speed 20 earns 1 star and 100. Speed 100 without the support line pays 450,
        // which is 300 times 1.5.
        var output = AtStage(1, speed, supportLine).Start(ToFlight + "wait 47\nshow Star0\nshow Star1\nshow Star2\n");

        Assert.Equal(stars, Stars(output));
        Assert.Equal(money, new SaveData().Money);
    }

    [Fact]
    public void ACrashCountsThePlayPaysNothingAndShowsHowFarTheRaysFindTheGoal()
    {
        // Stage 2 turns, so flying it without steering ends in a crash within 8 seconds.
        var output = AtStage(2).Start(ToFlight + "wait 8\ntexts\nsound\nshow ProgressGaugeImage\n");

        // The crash plays Break where a clear would play Clear.
        Assert.EndsWith("Go, Break", output.Split('\n').First(l => l.StartsWith("BGM")));
        Assert.Contains("ClearRateText: 0/1(0%)", output);
        Assert.DoesNotContain("GetMoneyText", output);
        // The goal's wall is 7.4 ahead of the crash, against rays 30 long: 75% of the way.
        Assert.InRange(Fill(output), 0.74f, 0.78f);
        var save = new SaveData();
        // The crash adds one play at index 1 but no money or clear, and stage 3 stays locked.
        Assert.Equal((0, 1, 0, false), (save.Money, save.PlayNum[1], save.ClearNum[1], save.StageReleaseInfo[2]));
    }

    [Fact]
    public void ACrashAfterACheckpointShowsTheShareOfTheCourseFlown()
    {
        // Stage 1 runs straight, so steering right after the first checkpoint sends the machine
        // into a wall. FailedGameButton then moves on to the result.
        var output = AtStage(1).Start(ToFlight + "wait 3\nshow CheckPanel0\n" + SteerRight + "wait 4\ntap FailedGameButton\nwait 2\nshow ProgressGaugeImage\n");

        Assert.Contains("CheckPanel0 hidden", output);
        // Past the second checkpoint, half of the 18 long course, and 3.7 from it: (18 - (9 - 3.7)) / 18 = 70%.
        Assert.InRange(Fill(output), 0.68f, 0.73f);
    }

    [Fact]
    public void ClearingAStageAgainOnlyCountsTheClear()
    {
        // The second write overrides AtStage's choice with stage 1, already cleared once. Stage 2
        // stays unlocked from AtStage.
        var phone = AtStage(2);
        new SaveData { NowStage = 1, ClearInfo = Enumerable.Range(0, 10).Select(s => s == 0).ToList(), ClearNum = Enumerable.Range(0, 10).Select(s => s == 0 ? 1 : 0).ToList() };
        PlayerPrefs.Save();

        phone.Start(ToFlight + "wait 10\n");

        var save = new SaveData();
        // The clear count goes from 1 to 2. Stage 2 was already unlocked, so it is not marked new
        // again.
        Assert.Equal((2, true, false), (save.ClearNum[0], save.StageReleaseInfo[1], save.NewStageInfo[1]));
    }

    [Fact]
    public void NextAfterTheLastStagePlaysItAgain()
    {
        // Stage 10 is even, so it needs the right turn to reach its goal.
        var output = AtStage(10).Start(ToFlight + SteerRight + "wait 20\ntap NextButton\nwait 1\nscene\n");

        // Next after the last stage reloads Stage10 and leaves the saved stage at 10.
        Assert.Contains("scene Player (loaded: DontDestroyOnLoad, Player, Stage10)", output);
        Assert.Equal(10, new SaveData().NowStage);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(0, 0, 0.1f)]
    [InlineData(3, 25, 29)]
    [InlineData(10, 12, 17)]
    public void TheReplayStartsTheChosenTimeBeforeTheEnd(int replayTime, float from, float to)
    {
        // Stage 9 is straight, so 24 seconds cover the flight and part of the replay. The rows
        // read as follows: replay time 0 puts the machine at z 0 to 0.1, 3 puts it at 25 to 29,
        // and 10 puts it at 12 to 17.
        var output = AtStage(9, replayTime: replayTime).Start(ToFlight + "wait 24\nshow Player0(Clone)\nshow TrajectoryLine\n");

        var machine = At(output, "Player0(Clone)").Single();
        Assert.InRange(machine.z, from, to);
        // The trail runs from where the replay started to the machine.
        var trail = Regex.Match(output, "line \\([^)]*, ([-\\d.]+)\\) to \\([^)]*, ([-\\d.]+)\\)").Groups;
        // The trail's start must lie between the expected replay start and the machine, and its
        // end must sit on the machine.
        Assert.InRange(F(trail[1].Value), from, machine.z);
        Assert.Equal(machine.z, F(trail[2].Value));
    }

    [Fact]
    public void PauseHoldsTheMachineAndTheGimmicksUntilResumed()
    {
        // Positions are printed just after pausing and again 2 seconds later. One more is printed
        // a second after resuming, and then ResetButton leaves for stage select.
        var output = AtStage(3).Start(ToFlight + "wait 1\ntap PauseImage\nsound\nshow Player0(Clone)\nshow Gimmick0\nwait 2\nshow Player0(Clone)\nshow Gimmick0\n"
            + "tap RestartImage\nwait 1\nshow Player0(Clone)\ntap PauseImage\ntap ResetButton\nwait 1\n");

        Assert.Contains("BGM Game (paused)", output);
        var machine = At(output, "Player0(Clone)");
        // Paused for 2 seconds, the machine prints the same position twice.
        Assert.Equal(machine[0], machine[1]);
        // A second after resuming it has moved more than 1 along z.
        Assert.True(machine[2].z > machine[1].z + 1);
        var gimmick = At(output, "Gimmick0");
        Assert.Equal(gimmick[0], gimmick[1]);
        Assert.Contains("[scene StageSelect]", output);
    }

    [Fact]
    public void TheSupportLineTurnsGreenYellowRedAsTheWallAheadComesNear()
    {
        // There are five samples, so five colours are matched in order. The first sample, with the
        // wall beyond the line's reach, is black.
        var output = AtStage(2).Start(ToFlight + "wait 2.4\nshow lineRenderer0\nwait 0.5\nshow lineRenderer0\nwait 0.5\nshow lineRenderer0\n"
            + "wait 0.3\nshow lineRenderer0\nwait 0.3\nshow lineRenderer0\n");

        // The wall ahead is 3.6, 2.7, 1.8, 1.2 and 0.7 away, against the line's 3.
        Assert.Equal(new[] { "0.000, 0.000, 0.000", "0.000, 1.000, 0.000", "1.000, 0.922, 0.016", "1.000, 0.922, 0.016", "1.000, 0.000, 0.000" },
            Regex.Matches(output, "color RGBA\\((.*), 1.000\\)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void TheFailedResultCanBeSkippedHiddenAndShownAndTheReplayCameraSwiped()
    {
        // A crash by 4.5 seconds is skipped, then the result panel is hidden, which switches the
        // button text to Show. After the replay starts, a rightward drag of 80 pixels moves the
        // camera, and a second HideButton tap brings the panel back with Hide.
        var output = AtStage(2).Start(ToFlight + "wait 4.5\ntap FailedGameButton\nwait 0.5\nshow ProgressGaugeImage\ntap HideButton\nshow FailedGameObject\nshow ResultText\n"
            + "wait 6\ntexts\nshow CameraParent\npress 600 300\ndrag 620 300\ndrag 640 300\ndrag 660 300\ndrag 680 300\nrelease\nshow CameraParent\ntap HideButton\nshow FailedGameObject\nshow ResultText\n");

        Assert.True(Fill(output) > 0);
        Assert.Contains("FailedGameObject hidden", output);
        Assert.Contains("text: Show", output);
        Assert.Contains("ReplayTimeText", output);
        var camera = At(output, "CameraParent");
        // Dragging right moves the replay camera's parent to a larger x.
        Assert.True(camera[1].x > camera[0].x);
        Assert.Contains("FailedGameObject shown", output);
        Assert.Contains("text: Hide", output);
    }

    [Fact]
    public void InVRTheControllerSteersTheMachine()
    {
        // Stage 2 needs a turn, so a clear proves that aiming at the goal and pulling the trigger
        // steered the machine.
        AtStage(2).Start(Phone.ToStageSelect + Phone.InVR + "tap StartButton\nwait 4\naim Goal\ntrigger\nwait 12\n");

        Assert.True(new SaveData().ClearInfo[1]);
    }
}
