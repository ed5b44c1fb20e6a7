/*
 * Checks that SaveData survives the round trip through PlayerPrefs. Choices made in stage select
 * survive a quit and a new start. Every public property reads back equal after a save and reload.
 * A fresh install gets defaults, with short lists padded, and a stage reset clears only that
 * stage's counts. Flags turns a string of 1 and 0 characters into a bool list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    /// <summary>
    /// A '1' becomes true and any other character false, so "110" gives true, true, false.
    /// </summary>
    private static List<bool> Flags(string bits) => bits.Select(bit => bit == '1').ToList();

    [Fact]
    public void WhatThePlayerChoseIsThereAfterARestart()
    {
        var phone = new Phone();
        // Two stages and two machines are released so the up and right arrows have somewhere to
        // move.
        new SaveData { IsFirstPlay = false, StageReleaseInfo = Flags("1100000000"), PlayerModelRelease = Flags("110") };
        PlayerPrefs.Save();
        // Each tap changes one saved choice: stage, machine, view and support line. Quit then ends
        // the run.
        phone.Start(Phone.ToStageSelect + "tap StageSelectUpButton\ntap PlayerSelectRightButton\ntap ViewSelectButtonRight\ntap SupportOff\nquit\n");

        // The second start on the same phone shows what the first one kept.
        var output = phone.Start(Phone.ToStageSelect + "save\n");

        Assert.Contains("StageText: Stage 2", output);
        Assert.Contains("ViewText: TPP", output);
        Assert.Contains("PlayerModel: 1", output);
        Assert.Contains("IsSupportLine: False", output);
    }

    [Fact]
    public void EveryKeyReadsBackAsItWasWritten()
    {
        // The phone is only created to give this test its own save folder.
        new Phone();
        var written = new SaveData
        {
            IsFirstPlay = false, NowStage = 7, ClearInfo = Flags("1010000001"), StageReleaseInfo = Flags("1110000000"),
            NewStageInfo = Flags("0010000000"), NewModelInfo = Flags("011"), IsSupportLine = false, PlayerModel = 2, IsVR = true,
            ViewSelect = 2, Money = 1234, PlayerModelRelease = Flags("111"),
            MachineAbility = new List<List<float>> { new List<float> { 100, 3, 100, 3 }, new List<float> { 120.5f, 4, 90, 2 }, new List<float> { 0, 0, 0, 0 } },
            SpeedLevel = new List<int> { 2, 3, 1 }, TurnLevel = new List<int> { 1, 4, 2 }, ReplayTime = 2,
            PlayNum = Enumerable.Range(5, 10).ToList(), ClearNum = Enumerable.Range(0, 10).ToList(),
            VolumeBGM = 0.25f, VolumeSE = 0.5f, IsBGM = false, IsSE = false, IsSoldOut = true,
        };
        // Saving and then reloading, as each start does, makes the later read go through the
        // stored values rather than the object written.
        PlayerPrefs.Save();
        PlayerPrefs.Reload();

        var read = new SaveData();

        // Reflection compares each public property, so a newly added one is checked without
        // editing the test. List values are compared element by element.
        foreach (var property in typeof(SaveData).GetProperties())
        {
            Assert.Equal(property.GetValue(written), property.GetValue(read));
        }
    }

    [Fact]
    public void AFreshInstallUnlocksTheFirstStageAndMachineAndAShortSavePadsWithFalse()
    {
        new Phone();
        // With no save at all, the player counts as new.
        Assert.True(new SaveData().IsFirstPlay);
        Assert.Equal(Flags("1000000000"), new SaveData().StageReleaseInfo);
        Assert.Equal(Flags("100"), new SaveData().PlayerModelRelease);

        // A raw two-entry string is written for ClearInfo. Reading it gives ten entries, with the
        // missing eight false.
        PlayerPrefs.SetString(SaveData.PrefKey.ClearInfo.ToString(), "11");
        Assert.Equal(Flags("1100000000"), new SaveData().ClearInfo);
    }

    [Fact]
    public void ResetClearsOnlyTheChosenStagesCountsAndCancelKeepsThem()
    {
        var phone = new Phone();
        // Stage 2 has 8 plays and 3 clears, and stage 1 has 3 and 1, so the reset's effect on each
        // can be told apart.
        new SaveData
        {
            IsFirstPlay = false, NowStage = 2, StageReleaseInfo = Flags("1100000000"),
            PlayNum = new List<int> { 3, 8, 0, 0, 0, 0, 0, 0, 0, 0 }, ClearNum = new List<int> { 1, 3, 0, 0, 0, 0, 0, 0, 0, 0 },
        };
        PlayerPrefs.Save();

        // The first reset is cancelled and the second confirmed. Texts are printed after each so
        // the counts can be compared.
        var output = phone.Start(Phone.ToStageSelect + "tap StageInfoReset\ntexts\ntap CancelDeleteButton\ntexts\n"
            + "tap StageInfoReset\ntap DeleteButton\ntexts\n");
        PlayerPrefs.Reload();

        // The confirmation names stage 2 because it is the chosen stage.
        Assert.Contains("ConfirmationText: Are you sure you want to / reset the game data of stage2?", output);
        // The counts stay at 8 and 3 through the prompt and the cancel, and read 0 only after
        // DeleteButton.
        Assert.Equal(new[] { "8 : Clear 3", "8 : Clear 3", "8 : Clear 3", "0 : Clear 0" }, Regex.Matches(output, "StageInfoText: Play (.*) :").Select(m => m.Groups[1].Value));
        // Only index 1, stage 2, is zeroed. Stage 1's 3 plays and 1 clear stay.
        Assert.Equal(new List<int> { 3, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, new SaveData().PlayNum);
        Assert.Equal(new List<int> { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, new SaveData().ClearNum);
    }
}
