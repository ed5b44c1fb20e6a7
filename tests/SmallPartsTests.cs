/*
 * Checks smaller pieces: the battery gauge colour boundary, a shadowed LineGauge falling and
 * reporting completion once, and the horizon guide's orientation in flight. It also checks CSV row
 * and column splitting with and without quote handling, and loading a CSV file all at once, by
 * task and step by step. The gauge and CSV tests build objects and call methods directly instead
 * of typing commands.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Util;
using Xunit;

public class SmallPartsTests
{
    [Fact]
    public void TheBatteryGaugeIsRedUpToItsThirtyPercentBoundaryAndWhiteAbove()
    {
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect + "controller on\ntap ControllerState\n"
            + "battery 30\nshow BatteryGaugeObjectImage\nbattery 31\nshow BatteryGaugeObjectImage\nbattery 100\nshow BatteryGaugeObjectImage\n");

        // The trailing line feed keeps fill 0.3 from also matching the 0.31 line. 30 is still red
        // and 31 is white.
        Assert.Contains("image: color RGBA(1.000, 0.000, 0.000, 1.000), fill 0.3\n", output);
        Assert.Contains("image: color RGBA(1.000, 1.000, 1.000, 1.000), fill 0.31\n", output);
        Assert.Contains("image: color RGBA(1.000, 1.000, 1.000, 1.000), fill 1\n", output);
    }

    [Fact]
    public void AShadowedGaugeThatFallsTellsItsCallerOnceWhenItIsDone()
    {
        // No phone is used here, so the host is reset directly.
        Host.Reset();
        // The gauge gets one 200 by 20 segment with a damage and a heal shadow image.
        var gauge = new GameObject("Gauge", typeof(RectTransform)).AddComponent<Util.Guage.LineGauge>();
        var segment = new GameObject("Segment", typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<GaugeImage>();
        ((RectTransform)segment.transform).sizeDelta = new Vector2(200, 20);
        segment.ValueImage = segment.GetComponent<UnityEngine.UI.Image>();
        segment.DamegeShadow = new GameObject("Damage", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        segment.HealShadow = new GameObject("Heal", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        gauge.GuageImages = new List<GaugeImage> { segment };
        gauge.SetColorBoundaryList(new Util.Guage.ColorBoundary[0]);
        gauge.OnShadow = true;
        gauge.Init(100, 100);
        var completed = new List<float>();
        // The callback records each value it receives, so a list of one proves a single
        // completion.
        gauge.OnComplete = completed.Add;

        // The drop from 100 to 40 gets 5 seconds for the shadow to catch up.
        gauge.SetValue(40);
        Host.Seconds(5);

        Assert.Equal(new[] { 40f }, completed);
        Assert.Equal(0.4f, segment.ValueImage.fillAmount, 3);
        // The value image and the damage shadow both end at 40 of 100, a fill of 0.4.
        Assert.Equal(0.4f, segment.DamegeShadow.fillAmount, 3);
    }

    [Fact]
    public void TheHorizonGuideInFlightFacesTheCameraAndTurnsItsImageWithTheView()
    {
        // The gyro command turns the view 40 degrees, and the image's y angle follows as 360 minus
        // 40, which is 320.
        var output = Phone.Returning(0, true, false, false).Start(Phone.ToStageSelect
            + "tap StartButton\nwait 1\nshow cone\nshow AnderImage\ngyro 0 40 0\nwait 1\nshow AnderImage\n");

        // 26.57 degrees is atan(10 / 20), the bearing of the cone's x 10 and z 20 from the origin.
        Assert.Contains("cone shown at (10.00, -5.00, 20.00), facing (0.00, 26.57, 0.00)", output);
        Assert.Contains("AnderImage shown at (10.00, -5.00, 20.00), facing (90.00, 0.00, 0.00)", output);
        Assert.Contains("AnderImage shown at (10.00, -5.00, 20.00), facing (90.00, 320.00, 0.00)", output);
    }

    [Fact]
    public void QuotedCellsKeepTheirLineFeedsCommasAndQuotesOnlyWhenChecked()
    {
        // The text holds a quoted line feed, a quoted comma and doubled quotes inside quotes.
        var csv = "1,\"two\nlines\",x\n2,\"a,b\",\"say \"\"hi\"\"\"";

        var rows = CSVUtil.SplitRow(csv);
        // The quoted line feed stays inside its row, so there are two rows and not three.
        Assert.Equal(new[] { "1,\"two\nlines\",x", "2,\"a,b\",\"say \"\"hi\"\"\"" }, rows);
        Assert.Equal(new[] { "1", "two\nlines", "x" }, CSVUtil.SplitColumn(rows[0]));
        // The outer quotes are removed and each doubled quote becomes one.
        Assert.Equal(new[] { "2", "a,b", "say \"hi\"" }, CSVUtil.SplitColumn(rows[1]));

        // With quote handling off, every line feed splits, giving three rows.
        Assert.Equal(3, CSVUtil.SplitRow(csv, false).Count);
        // With quote handling off, commas inside quotes split cells, and the quotes stay in the
        // text.
        Assert.Equal(new[] { "2", "\"a", "b\"", "\"say \"\"hi\"\"\"" }, CSVUtil.SplitColumn(rows[1], false));
        Assert.Equal(new[] { "3", "\"open," }, CSVUtil.SplitColumn("3,\"open"));
    }

    [Fact]
    public async Task ATableLoadsTheSameAtOnceByTaskAndStepByStepWithoutItsLastLineBreak()
    {
        // Resources are read from a temporary folder. The finally block restores the old root for
        // the other tests.
        var root = Resources.Root;
        Resources.Root = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(Resources.Root, "CSV"));
            // The file uses CRLF line ends, one inside a quoted cell, and ends with a line break.
            File.WriteAllText(Path.Combine(Resources.Root, "CSV", "Table.csv"), "1,a\r\n2,\"b\r\nc\"\r\n");

            // The quoted CRLF comes out as a line feed, and the final line break adds no empty
            // row.
            Assert.Equal(new[] { new List<string> { "1", "a" }, new List<string> { "2", "b\nc" } }, CSVUtil.LoadCSVData("CSV/Table"));
            // The task returns the raw text without its final line break.
            Assert.Equal("1,a\r\n2,\"b\r\nc\"", await CSVUtil.LoadCSVAsync("CSV/Table", new CancellationTokenSource()));
            // Without a token, the load is an enumerator stepped until it yields the text or ends.
            var steps = CSVUtil.LoadCSVAsync("CSV/Table");
            string loaded = null;
            while (loaded == null && steps.MoveNext()) loaded = steps.Current;
            Assert.Equal("1,a\r\n2,\"b\r\nc\"", loaded);
        }
        finally
        {
            Resources.Root = root;
        }
    }
}
