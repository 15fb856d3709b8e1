using System;
using System.IO;
using UnityEngine;
using Xunit;

// The rules that need no scene of their own: trick picking, the save file, the viewport and the
// key-frame interpolation. TrickControl reads the GameManager that the Title scene creates.
public class RulesTests : Game
{
    private GameManager Manager(int trickPoint, int score, int level)
    {
        Start(SceneList.TITLE);
        GameManager manager = SingleTon<GameManager>.Instance;
        manager.trickPoint = trickPoint;
        manager.score = score;
        manager.level = level;
        return manager;
    }

    [Theory]
    [InlineData(29, InputType.flickLeft, true, 4, LiftingType.miniGameLift)]
    [InlineData(0, InputType.flickUp, false, 0, LiftingType.high)]
    [InlineData(0, InputType.flickLeft, true, 4, LiftingType.trickS)]
    [InlineData(1, InputType.flickLeft, true, 3, LiftingType.normal)]
    [InlineData(1, InputType.flickLeft, false, 9, LiftingType.normal)]
    [InlineData(1, InputType.flickRight, true, 3, LiftingType.trickXS)]
    [InlineData(1, InputType.flickRight, true, 2, LiftingType.normal)]
    [InlineData(1, InputType.flickRight, false, 9, LiftingType.normal)]
    [InlineData(30, InputType.tap, true, 9, LiftingType.normal)]
    public void LiftingTypeFollowsCountInputHeightAndPoints(int liftNum, InputType input, bool isHigh, int points, LiftingType expected)
    {
        Manager(points, 0, 0);
        Assert.Equal(expected, TrickControl.GetLiftingType(liftNum, input, isHigh));
    }

    [Theory]
    [InlineData(LiftingType.normal, true, 0, 0, 0)]
    [InlineData(LiftingType.high, false, 0, 0, 2)]
    [InlineData(LiftingType.trickXS, true, 0, 0, 3)]
    [InlineData(LiftingType.trickXS, false, 0, 0, 5)]
    [InlineData(LiftingType.trickS, true, 0, 0, 4)]
    [InlineData(LiftingType.trickS, false, 0, 0, 6)]
    [InlineData(LiftingType.miniGameLift, true, 999999, 19, 1)]
    // trickM: each tier at its least score and level, then one point of score or level short.
    [InlineData(LiftingType.trickM, false, 80001, 15, 11)]
    [InlineData(LiftingType.trickM, true, 80000, 15, 10)]
    [InlineData(LiftingType.trickM, true, 80001, 14, 10)]
    [InlineData(LiftingType.trickM, true, 50001, 11, 10)]
    [InlineData(LiftingType.trickM, true, 50000, 11, 9)]
    [InlineData(LiftingType.trickM, true, 50001, 10, 9)]
    [InlineData(LiftingType.trickM, true, 30001, 4, 9)]
    [InlineData(LiftingType.trickM, true, 30000, 4, 8)]
    [InlineData(LiftingType.trickM, true, 30001, 3, 8)]
    [InlineData(LiftingType.trickM, true, 10001, 1, 8)]
    [InlineData(LiftingType.trickM, true, 10000, 1, 7)]
    [InlineData(LiftingType.trickM, true, 10001, 0, 7)]
    // trickL likewise.
    [InlineData(LiftingType.trickL, false, 300001, 19, 14)]
    [InlineData(LiftingType.trickL, true, 300000, 19, 13)]
    [InlineData(LiftingType.trickL, true, 300001, 18, 13)]
    [InlineData(LiftingType.trickL, true, 200001, 8, 13)]
    [InlineData(LiftingType.trickL, true, 200000, 8, 12)]
    [InlineData(LiftingType.trickL, true, 200001, 7, 12)]
    public void TrickNumberFollowsTypeStanceScoreAndLevel(LiftingType type, bool isStand, int score, int level, int expected)
    {
        Manager(0, score, level);
        Assert.Equal(expected, TrickControl.GetTrickNumber(type, isStand));
    }

    [Theory]
    [InlineData(LiftingType.normal, 1000, 300)]
    [InlineData(LiftingType.trickS, 1001, 500)]
    [InlineData(LiftingType.trickM, 1000, 666)]
    [InlineData(LiftingType.trickL, 1000, 1000)]
    [InlineData(LiftingType.removeNormal, 1000, 0)]
    public void ComboBonusPerType(LiftingType type, int baseScore, int expected)
    {
        Assert.Equal(expected, TrickControl.GetComboBonus(baseScore, type));
    }

    private const int Header = 0x53415631;

    private static string SaveFile { get { return Application.persistentDataPath + "/data.bin"; } }

    [Fact]
    public void SaveThenLoadGivesTheSameData()
    {
        SaveLoad.Save(null);
        Assert.False(SaveLoad.IsHaveData());

        SaveLoad.Save(new SaveData { ranking = new[] { 900, 500, 70, 3 }, level = 7, exp = 42 });
        Assert.True(File.Exists(SaveFile));
        SaveData loaded = SaveLoad.Load();

        Assert.Equal(new[] { 900, 500, 70, 3 }, loaded.ranking);
        Assert.Equal(7, loaded.level);
        Assert.Equal(42, loaded.exp);
    }

    // Each file is a list of little-endian ints; "none" means no file at all. A count of
    // int.MaxValue is more than any array holds, so only the count check keeps Load from throwing.
    [Theory]
    [InlineData("none")]
    [InlineData("wrong header", 0x31564153, 3, 1, 2, 3, 7, 42)]
    [InlineData("negative count", Header, -1, 7, 42)]
    [InlineData("count past the data left", Header, int.MaxValue, 7, 42)]
    [InlineData("cut short before level", Header, 2, 1, 2)]
    public void LoadFallsBackToNewData(string file, params int[] ints)
    {
        if (file != "none")
        {
            using (var writer = new BinaryWriter(File.Create(SaveFile)))
            {
                foreach (int i in ints) writer.Write(i);
            }
        }

        SaveData loaded = SaveLoad.Load();

        Assert.Equal(new int[3], loaded.ranking);
        Assert.Equal(0, loaded.level);
        Assert.Equal(0, loaded.exp);
    }

    // Expected: the 960/640 = 1.5 reference aspect over the screen's height/width, centred.
    [Theory]
    [InlineData(1536, 2048, 0.0555556f, 0f, 0.8888889f, 1f)]   // 1.3333 / 1.5 wide, side bars
    [InlineData(1080, 1920, 0f, 0.078125f, 1f, 0.84375f)]      // 1.5 / 1.7778 high, top and bottom bars
    public void ViewportKeepsTheReferenceAspect(int width, int height, float x, float y, float w, float h)
    {
        Screen.width = width;
        Screen.height = height;
        try
        {
            Rect rect = ScreenControl.GetViewPortRect();
            Assert.Equal(x, rect.x, 0.0001f);
            Assert.Equal(y, rect.y, 0.0001f);
            Assert.Equal(w, rect.width, 0.0001f);
            Assert.Equal(h, rect.height, 0.0001f);
        }
        finally
        {
            Screen.width = 640;
            Screen.height = 960;
        }
    }

    private static SsKeyFrameBase<float> Key(int time, float value, SsInterpolationType type, float startT, float startV, float endT, float endV)
    {
        var curve = new SsCurveParams { Type = type, StartT = startT, StartV = startV, EndT = endT, EndV = endV };
        return new SsKeyFrameBase<float> { Time = time, Value = value, Curve = curve };
    }

    // Keys at prevTime/nextTime holding startV/endV; the curve's params go on the first key.
    [Theory]
    // Linear: t = (12 - 10) / 10 = 0.2, 10 + 20 * 0.2 = 14.
    [InlineData(SsInterpolationType.Linear, 10, 20, 12, 10f, 30f, 0f, 0f, 0f, 0f, 14f, 0.0001f)]
    // Hermite at t 0.5: basis 0.5, 0.5, 0.125, -0.125 on 10, 30, (18 - 10), (26 - 30): 21.5.
    [InlineData(SsInterpolationType.Hermite, 10, 20, 15, 10f, 30f, 0f, 18f, 0f, 26f, 21.5f, 0.0001f)]
    // A Bezier endpoint gives the key value (the bisection stops 1/512 short of the ends).
    [InlineData(SsInterpolationType.Bezier, 10, 20, 20, 100f, 200f, 2f, 30f, -2f, -30f, 200f, 0.5f)]
    // Controls whose value offsets equal their time offsets lie on the line value = time.
    [InlineData(SsInterpolationType.Bezier, 10, 20, 13, 10f, 20f, 3f, 3f, -3f, -3f, 13f, 0.1f)]
    // None holds the first key's value.
    [InlineData(SsInterpolationType.None, 10, 20, 15, 10f, 30f, 0f, 0f, 0f, 0f, 10f, 0f)]
    // Equal key times give t 0: the first key's value.
    [InlineData(SsInterpolationType.Linear, 10, 10, 15, 10f, 30f, 0f, 0f, 0f, 0f, 10f, 0f)]
    public void KeyValueFollowsTheCurve(SsInterpolationType type, int prevTime, int nextTime, int time, float startV, float endV,
        float cStartT, float cStartV, float cEndT, float cEndV, float expected, float tolerance)
    {
        var prev = Key(prevTime, startV, type, cStartT, cStartV, cEndT, cEndV);
        var next = Key(nextTime, endV, SsInterpolationType.Linear, 0f, 0f, 0f, 0f);

        object value = SsInterpolation.InterpolateKeyValue(prev, next, time);

        Assert.Equal(expected, Convert.ToSingle(value), tolerance);
    }

}
