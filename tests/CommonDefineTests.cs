/*
 * Tests CommonDefine's helpers. The saved ones (best score, the three switches, per-level best
 * times) go through PlayerPrefs in a Game's temp file. The random helpers are checked by range and
 * by rate over thousands of draws. The text cipher must round-trip, MD5 must give upper-case hex,
 * numbers format in 万 units, and a screen point maps into canvas space.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CommonDefineTests
{
    [Fact]
    public void SaveBestScoreKeepsOnlyAHigherScore()
    {
        using (new Game())
        {
            CommonDefine.SaveBestScore(50);
            CommonDefine.SaveBestScore(30);
            // Saving 30 after 50 keeps 50; only a higher score replaces the best.
            Assert.Equal(50, CommonDefine.GetBestSocre());
        }
    }

    [Fact]
    public void SwitchesAreOnUntilSavedOffAndAreKeptInTheFile()
    {
        using (Game g = new Game())
        {
            // Game's default prefs hold only the guide line, so a switch with no saved key reads
            // as on.
            Assert.True(CommonDefine.IsOpenAudio() && CommonDefine.IsOpenMusic() && CommonDefine.IsOpenVibrate());
            foreach (Action<bool> save in new Action<bool>[] { CommonDefine.SaveAudio, CommonDefine.SaveMusic, CommonDefine.SaveVibrate })
            {
                save(false);
                PlayerPrefs.filePath = g.prefs;
            }
            Assert.False(CommonDefine.IsOpenAudio() || CommonDefine.IsOpenMusic() || CommonDefine.IsOpenVibrate());
            CommonDefine.SaveAudio(true);
            Assert.True(CommonDefine.IsOpenAudio());
        }
    }

    [Fact]
    public void LevelRecordKeepsOnlyALowerTime()
    {
        using (new Game())
        {
            // An unsaved record reads int.MaxValue, so any first time counts as lower.
            Assert.Equal(int.MaxValue, CommonDefine.GetLevelRecord(7));
            CommonDefine.SaveLevelRecord(7, 50);
            CommonDefine.SaveLevelRecord(7, 60);
            Assert.Equal(50, CommonDefine.GetLevelRecord(7));
            CommonDefine.SaveLevelRecord(7, 40);
            Assert.Equal(40, CommonDefine.GetLevelRecord(7));
            Assert.Equal(int.MaxValue, CommonDefine.GetLevelRecord(8));
        }
    }

    [Fact]
    public void RandomIntAndRandomHitKeepTheirRangesAndRates()
    {
        // Both bounds can come up, so RandomInt's upper bound is inclusive, unlike
        // System.Random.Next.
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 1000).Select(_ => CommonDefine.RandomInt(1, 2)).Distinct().OrderBy(x => x));
        // A rate of 0 never hits and a rate of 1 always hits.
        Assert.True(Enumerable.Range(0, 1000).All(_ => !CommonDefine.RandomHit(0f) && CommonDefine.RandomHit(1f)));
        int[] counts = new int[3];
        for (int i = 0; i < 10000; i++)
            counts[CommonDefine.RandomHit(new[] { 0.2, 0.5, 0.3 })]++;
        Assert.InRange(counts[0], 1600, 2400);
        Assert.InRange(counts[1], 4500, 5500);
        Assert.InRange(counts[2], 2600, 3400);
    }

    [Fact]
    public void RandomWeightHitDrawsLowValuesMostOften()
    {
        // For 1..3 at weight 1 the weights are reversed: 1 comes up 1/2, 2 1/3, 3 1/6 of the time.
        int[] draws = Enumerable.Range(0, 6000).Select(_ => CommonDefine.RandomWeightHit(1, 3, 1)).ToArray();
        // Every draw lies in 1..3 inclusive. Expected counts are 3000, 2000 and 1000, with margins
        // of ±400, ±400 and ±300.
        Assert.Equal(6000, draws.Count(d => d >= 1 && d <= 3));
        Assert.InRange(draws.Count(d => d == 1), 2600, 3400);
        Assert.InRange(draws.Count(d => d == 2), 1600, 2400);
        Assert.InRange(draws.Count(d => d == 3), 700, 1300);
        // A weight below 1 still reaches every value.
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 3000).Select(_ => CommonDefine.RandomWeightHit(1, 3, 0.5f)).Distinct().OrderBy(x => x));
    }

    [Fact]
    public void DeCryptUndoesEnCryptAndMD5CodeIsUpperCaseHex()
    {
        string text = "Level 12 passed in 30s!", secret = CommonDefine.EnCrypt(text, "key");
        // Three digits per character: 23 characters give 69 digits.
        Assert.Matches("^[0-9]{" + 3 * text.Length + "}$", secret);
        Assert.Equal(text, CommonDefine.DeCrypt(secret, "key"));
        Assert.NotEqual(text, CommonDefine.DeCrypt(secret, "other"));
        // Dropping one digit breaks the three-digit grouping, and DeCrypt then returns "" instead
        // of throwing.
        Assert.Equal("", CommonDefine.DeCrypt(secret.Substring(1), "key"));
        // "abc" is the standard MD5 test vector.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CommonDefine.MD5Code("abc"));
    }

    [Theory]
    [InlineData(9999, "9999")]
    [InlineData(10000, "1万")]
    [InlineData(10005, "1万0005")]
    public void NumberToStringCountsInWan(long number, string shown)
    {
        // Below 10000 the number is shown plainly; from 10000 it is counted in 万, with the
        // remainder padded to four digits (10005 gives 1万0005).
        Assert.Equal(shown, CommonDefine.NumberToString(number));
    }

    [Fact]
    public void GetCanvasPositionIsTheScreenPointInTheCanvas()
    {
        // With identity rotation and unit scale, the canvas point is the screen point minus the
        // canvas position: (600−540, 1000−960) = (60, 40).
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.transform.localPosition = new Vector3(540, 960, 0);
        Assert.Equal(new Vector3(60, 40, 0), CommonDefine.GetCanvasPosition(canvas.GetComponent<Canvas>(), new Vector3(600, 1000, 0)));
    }
}
