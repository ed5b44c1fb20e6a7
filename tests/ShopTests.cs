/*
 * Drives the Shop screen and checks prices, money and the saved machine data. It covers buying the
 * next machine, the not-enough-money error, each level's price up to the maximum with its sold-out
 * cover, and the whole shop selling out after the last level. Once sold out, the menu no longer
 * opens the shop. Money collects each MoneyText value once, in the order it first appears.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Distinct drops repeated prints, so the array shows only each change in the balance.
    /// </summary>
    private static string[] Money(string output) => Regex.Matches(output, "MoneyText: (\\d+)").Select(m => m.Groups[1].Value).Distinct().ToArray();

    [Fact]
    public void ThePlayerBuysTheNextMachineWithEnoughMoney()
    {
        // RightButton moves to machine 1, whose price is 3000.
        var output = Phone.Returning(3500, true, false, false).Start(Phone.ToMenu("Shop") + "tap RightButton\ntexts\ntap BuyButton\ntexts\nsound\n");

        Assert.Contains("PriceText: Price:3000", output);
        // 3500 minus 3000 leaves 500.
        Assert.Equal(new[] { "3500", "500" }, Money(output));
        var save = new SaveData();
        Assert.Equal(500, save.Money);
        Assert.True(save.PlayerModelRelease[1]);
        Assert.True(save.NewModelInfo[1]);
        // The bought machine starts at its base speed and turn of 120 and 4.
        Assert.Equal(new float[] { 120, 4, 120, 4 }, save.MachineAbility[1]);
        Assert.Contains("SpeedText: Lv.1", output);
        Assert.Contains("BUY_SE", output);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithoutEnoughMoneyNothingIsBoughtAndTheErrorShows()
    {
        // 2999 is one short of machine 1's 3000. LeftButton then returns to machine 0 to buy speed
        // levels.
        var output = Phone.Returning(2999, true, false, false).Start(Phone.ToMenu("Shop")
            + "tap RightButton\ntap BuyButton\nshow ObjectParent\ntexts\ntap ErrorOffButton\nshow ObjectParent\n"
            + "tap LeftButton\ntap SpeedUpButton\ntap SpeedUpButton\ntap SpeedUpButton\nshow ErrorObject\nsound\n");

        Assert.Contains("ErrorText: Not enough money", output);
        Assert.Contains("ObjectParent hidden", output);
        Assert.Contains("ObjectParent shown", output);
        Assert.Contains("ErrorObject shown", output);
        Assert.Contains("; played: Select, OpenMenuSE, Select, CHOICE, ERROR, CHOICE, BUY_SE, BUY_SE", output);
        var save = new SaveData();
        Assert.False(save.PlayerModelRelease[1]);
        // The first two speed-ups cost 500 and 1000 and take the level from 1 to 3. The third
        // costs more than the 1499 left, so the error shows again.
        Assert.Equal(3, save.SpeedLevel[0]);
        Assert.Equal(2999 - 500 - 1000, save.Money);
    }

    [Fact]
    public void EachLevelCostsItsRowUpToTheMaxWhereTheSoldOutCoverShows()
    {
        // 5000 is exactly enough for the four turn levels, at 500, 1000, 1500 and 2000.
        var output = Phone.Returning(5000, true, false, false).Start(Phone.ToMenu("Shop")
            + "tap TurnUpButton\ntexts\ntap TurnUpButton\ntexts\ntap TurnUpButton\ntexts\ntap TurnUpButton\ntexts\nbuttons\nshow SoldOutCover(Clone)\n");

        // The balance goes 5000, 4500, 3500, 2000, 0.
        Assert.Equal(new[] { "5000", "4500", "3500", "2000", "0" }, Money(output));
        Assert.Contains("TurnText: Lv.4", output);
        Assert.Contains("TurnText: Lv.Max", output);
        Assert.Contains("TurnUpButton (off)", output);
        Assert.Contains("SoldOutCover(Clone) shown", output);
        // Four levels raise machine 0's second entry from 3 to 7, one per level.
        Assert.Equal(new float[] { 100, 7, 100, 3 }, new SaveData().MachineAbility[0]);
    }

    [Fact]
    public void TheLastLevelSellsOutTheShopAndTheMenuKeepsItClosed()
    {
        // All three machines are released and one turn level on machine 2 remains, so a single
        // purchase sells out the shop.
        var phone = Phone.Returning(4800, true, true, true);
        // This write sets only the levels, leaving the money and machines written by Returning.
        new SaveData
        {
            SpeedLevel = new() { 5, 5, 5 },
            TurnLevel = new() { 5, 5, 4 },
        };
        PlayerPrefs.Save();

        var output = phone.Start(Phone.ToMenu("Shop") + "tap LeftButton\ntap TurnUpButton\ntap MenuButton\ntap StageSelect\nwait 1\n"
            + "tap MenuButton\ntap Shop\nwait 1\nscene\n");
        // A new start shows the sold-out image in stage select, read from the save.
        var again = phone.Start(Phone.ToStageSelect + "show SoldOutImage(Clone)\n");

        Assert.True(new SaveData().IsSoldOut);
        // The shop scene loads once. After selling out, the second Shop tap leaves stage select
        // loaded.
        Assert.Single(Regex.Matches(output, "\\[scene Shop\\]"));
        Assert.Contains("scene StageSelect (loaded", output);
        Assert.Contains("SoldOutImage(Clone) shown", again);
    }
}
