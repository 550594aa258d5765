/*
 * Calls the shared helper code directly, without a scene: number formatting, colour packing,
 * vector and curve maths, screen-unit conversion, and the InApp parameter, builder and economy
 * types. Each test passes fixed inputs and compares exact strings or values to three decimals.
 * Only the curve test uses the base class's LogsOf, and the dpi test restores Screen.dpi in a
 * finally block because it is shared by every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InApp;
using UnityEngine;
using Xunit;

public class LibraryTests : GameTest
{
    [Fact]
    public void NumberFormatter_ShowsFullNumbersBelowTenThousandThenKAndM()
    {
        // Up to 9999 the number is shown in full; 12345 is 12.345 thousand shown to one decimal.
        Assert.Equal("9999", NumberFormatter.getHumanReadableInt(9999));
        Assert.Equal("12.3 K", NumberFormatter.getHumanReadableInt(12345));
        Assert.Equal("2.5 M", NumberFormatter.getHumanReadableInt(2500000));
        // Null gives "0".
        Assert.Equal("0", NumberFormatter.getHumanReadableInt((int?)null));
    }

    [Fact]
    public void NumberFormatter_RoundsToOneDecimalAndMirrorsNegatives()
    {
        // 12.367 K rounds up to 12.4, and 1.271 M rounds to 1.3.
        Assert.Equal("12.4 K", NumberFormatter.getHumanReadableInt(12367));
        Assert.Equal("1.3 M", NumberFormatter.getHumanReadableInt(1271000));
        // Negatives format as their magnitude with a leading minus.
        Assert.Equal("-9999", NumberFormatter.getHumanReadableInt(-9999));
        Assert.Equal("-12.3 K", NumberFormatter.getHumanReadableInt(-12345));
        Assert.Equal("-2.5 M", NumberFormatter.getHumanReadableInt(-2500000));
    }

    [Fact]
    public void NumberFormatter_BeautifullPriceGroupsThousandsWithZeroPaddedGroups()
    {
        Assert.Equal("999", NumberFormatter.BeautifullPrice(999));
        Assert.Equal("1,000", NumberFormatter.BeautifullPrice(1000));
        // 1005 splits into "1" and "005": groups after the first are padded to three digits.
        Assert.Equal("1,005", NumberFormatter.BeautifullPrice(1005));
        Assert.Equal("1,234,567", NumberFormatter.BeautifullPrice(1234567));
        Assert.Equal("123,456,999", NumberFormatter.BeautifullPrice(123456999));
        Assert.Equal("0", NumberFormatter.BeautifullPrice((int?)null));
    }

    [Fact]
    public void MathHelper_PacksColorsAsRgbBytesIgnoringHigherBits()
    {
        // 0xFF8000 splits into bytes 255, 128 and 0, each divided by 255.
        var orange = MathHelper.IntToColor(0xFF8000);
        Assert.Equal(1f, orange.r, 3);
        Assert.Equal(128f / 255f, orange.g, 3);
        Assert.Equal(0f, orange.b, 3);
        Assert.Equal(0x12AB34, MathHelper.ColorToInt(MathHelper.IntToColor(0x12AB34)));
        // 0x7F in the top byte is dropped, giving the same colour as 0x12AB34.
        Assert.Equal(0x12AB34, MathHelper.ColorToInt(MathHelper.IntToColor(0x7F12AB34)));
    }

    [Fact]
    public void MathHelper_FormattedTimePadsMinutesAndSecondsBelowTen()
    {
        // 125.7 s is 2 min 5 s with the fraction dropped; minutes and seconds under ten get a
        // leading zero.
        Assert.Equal("02:05", MathHelper.FormattedTime(125.7f));
        Assert.Equal("10:59", MathHelper.FormattedTime(659.9f));
    }

    [Fact]
    public void MathHelper_AngleDirTellsRightLeftAndStraightAhead()
    {
        // The sign of the turn about up: right +1, left −1, straight ahead 0 whatever its length.
        Assert.Equal(1f, MathHelper.AngleDir(Vector3.forward, new Vector3(1f, 0f, 1f), Vector3.up));
        Assert.Equal(-1f, MathHelper.AngleDir(Vector3.forward, new Vector3(-1f, 0f, 1f), Vector3.up));
        Assert.Equal(0f, MathHelper.AngleDir(Vector3.forward, new Vector3(0f, 0f, 5f), Vector3.up));
    }

    [Fact]
    public void MathHelper_RemapsAndIntersectsOnTheXZPlane()
    {
        // 5 is halfway through 0..10, so it maps to 150, halfway through 100..200; a t of 2
        // carries the lerp past its end to 20.
        Assert.Equal(150f, MathHelper.ToNewRange(5f, 0f, 10f, 100f, 200f), 3);
        Assert.Equal(20f, MathHelper.LerpOverThanRange(0f, 10f, 2f), 3);
        Assert.Equal(90f, MathHelper.AngleXZ(new Vector3(2f, 0f, 3f), new Vector3(2f, 0f, 1f)), 3);
        // Heights are ignored: a line along x through the origin and a line along z through x = 3
        // meet at (3, 0, 0), with y 0 although the first point has y 5.
        var crossing = MathHelper.IntersectionPointXZ(new Vector3(0f, 5f, 0f), Vector3.right, new Vector3(3f, 0f, -2f), Vector3.forward);
        Assert.Equal(new Vector3(3f, 0f, 0f), crossing);
        // (5, −5, 0.5) is clamped into the box of half-size 1.
        Assert.Equal(new Vector3(1f, -1f, 0.5f), MathHelper.ClampBound(new Bounds(Vector3.zero, new Vector3(2f, 2f, 2f)), new Vector3(5f, -5f, 0.5f)));
        Assert.Equal(new Vector3(1f, 2f, 3f), MathHelper.AbsVector(new Vector3(-1f, 2f, -3f)));
    }

    [Fact]
    public void MathHelper_MaxValueKeepsTheSignedValueOfLargestMagnitude()
    {
        // −7 has the largest magnitude, so it is kept with its sign; 4 and −4 tie and the first is
        // kept.
        Assert.Equal(-7f, MathHelper.MaxValue(3f, -7f, 5f));
        Assert.Equal(4f, MathHelper.MaxValue(4f, -4f));
    }

    [Fact]
    public void MathHelper_CurveSearchFindsTimeWithinToleranceOrLogsAndGivesNaN()
    {
        // Tangents of 10 make a straight line from 0 to 10 over t 0..1, so 7.5 lies at 0.75.
        var line = new AnimationCurve(new Keyframe(0f, 0f, 10f, 10f), new Keyframe(1f, 10f, 10f, 10f));
        Assert.Equal(0.75f, MathHelper.CurveBinarySearchForTime(line, 7.5f, 10, 0.01f), 3);
        Assert.Equal(0.25f, MathHelper.CurveBinarySearchForTime(line, 12.5f, 10, 0.01f, 5f), 3);

        float missing = 0f;
        // 20 is beyond the curve's range, so the search gives NaN and logs a line starting "Can
        // not find Value".
        var logs = LogsOf(() => missing = MathHelper.CurveBinarySearchForTime(line, 20f, 6, 0.01f));
        Assert.True(float.IsNaN(missing));
        Assert.Contains(logs, l => l.StartsWith("Can not find Value"));
    }

    [Fact]
    public void MathHelper_AveragesImagePixelsThenWeighsExtraColorsEqually()
    {
        var image = new Texture2D(2, 1);
        image.SetPixel(0, 0, Color.red);
        image.SetPixel(1, 0, Color.blue);
        image.Apply();

        // Red and blue average to (255 + 0) / 2, truncated to 127, in their channels.
        var average = MathHelper.GetAvgColor(image);
        Assert.Equal(127f / 255f, average.r, 3);
        Assert.Equal(0f, average.g, 3);
        Assert.Equal(127f / 255f, average.b, 3);

        // The result equals the image average and green taken half and half: red 127/255 ÷ 2 =
        // 127/510, green 1 ÷ 2.
        var withGreen = MathHelper.GetAvgColor(image, Color.green, Color.green);
        Assert.Equal(127f / 510f, withGreen.r, 3);
        Assert.Equal(0.5f, withGreen.g, 3);
        Assert.Equal(127f / 510f, withGreen.b, 3);
    }

    [Fact]
    public void MathHelper_ConvertsCentimetersWithScreenDpiOrFallback()
    {
        float dpi = Screen.dpi;
        try
        {
            // 2.54 cm is one inch, so 160 px at 160 dpi; at dpi 0 the conversion falls back to 280
            // px per inch.
            Screen.dpi = 160f;
            Assert.Equal(160f, MathHelper.Centimeter2Pixel(2.54f), 3);
            Assert.Equal(2.54f, MathHelper.Pixel2Centimeter(160f), 3);
            Screen.dpi = 0f;
            Assert.Equal(280f, MathHelper.Centimeter2Pixel(2.54f), 3);
        }
        finally { Screen.dpi = dpi; }
    }

    [Fact]
    public void KeyValueAction_PairsFeedListParametersAndValuesDropTheIds()
    {
        var coins = new ListParameter<int>(ParameterNameEnum.Coin);
        // ListValue pairs an id with a value; the ids turn into Coin_3 and Coin_8, while the
        // update values carry no id.
        var sent = coins.SetListUpdateValue(ParameterOperationEnum.Increase, -1, 3.ListValue(70), 8.ListValue(20));
        Assert.Equal(new[] { "Coin_3", "Coin_8" }, sent.Select(p => p.Parameter));
        Assert.Equal(new object[] { 70, 20 }, sent.Select(p => p.GetUpdateValue()));

        // Local values arrive as JSON with a Value field and keep their input order: 8 then 3
        // gives 20, 70.
        coins.SetListLocalValue(new List<KeyValuePair<int, object>> { 8.ListValue("{\"Value\":20}"), 3.ListValue("{\"Value\":70}") });
        Assert.Equal(new[] { 20, 70 }, coins.LocalValue.ToValueArray());
    }

    [Fact]
    public void ListParameter_SendsItsLocalItemsByTheirIds()
    {
        var coins = new ListParameter<int>(ParameterNameEnum.Coin);
        coins.SetListLocalValue(new List<KeyValuePair<int, object>> { 3.ListValue("{\"Value\":70}"), 8.ListValue("{\"Value\":20}") });
        var sent = coins.SetListUpdateValueByLocalValues();
        Assert.Equal(new[] { "Coin_3", "Coin_8" }, sent.Select(p => p.Parameter));
        Assert.Equal(new object[] { 70, 20 }, sent.Select(p => p.GetUpdateValue()));
    }

    [Fact]
    public void ParameterBuilder_AddParamReturnsEveryParameterAddedSoFar()
    {
        var nick = new Parameter<string>(ParameterNameEnum.NickNameCounter);
        var device = new Parameter<string>(ParameterNameEnum.DeviceId);
        var version = new Parameter<int>(ParameterNameEnum.GameVersion);
        var score = new Parameter<int>(ParameterNameEnum.OfflineHighScore);
        var builder = new ParameterBuilder().AddMiddleParam(nick).AddMiddleParam(device, version);

        // AddParam returns the middle params plus every param added so far, so the second call
        // still holds score.
        var first = builder.AddParam(score);
        var coins = new ListParameter<int>(ParameterNameEnum.Coin);
        var second = builder.AddParam(coins);

        Assert.Equal(new IParameter[] { nick, device, version, score }, first);
        Assert.Equal(new IParameter[] { nick, device, version, score, coins }, second);
    }

    [Fact]
    public void InAppEconomy_NextLevelPriceFollowsTheAttributeLevel()
    {
        var engine = new IntAttribute { Name = "Engine", MaxLevel = 3, economy = new AtrribiuteEconomy<int>[2] };
        engine.testc();
        engine.economy[0].PriceList = new[] { 100, 250, 600 };

        // The price is read at the index of CurrentLevel: level 0 costs 100, level 2 costs 600.
        Assert.Equal(100, engine.economy[0].NextLevelPrice);
        engine.CurrentLevel = 2;
        Assert.Equal(600, engine.economy[0].NextLevelPrice);
    }
}
