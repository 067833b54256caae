using System.IO;
using System.Linq;
using UnityEngine;

public class HairTests : Game
{
    [Fact]
    public void TheSalonLoadsTheCustomersHaircutFromItsFile()
    {
        Do("scene Salon", "wait 1");
        var records = Records("anton1");
        Assert.Equal(records.Length, Holder.hairCount);
        foreach (var r in records)
        {
            Hair h = Strand(r.name);
            Assert.Equal(r.length, h.length, 3);
            Assert.Equal(r.curlFactor, h.curlFactor, 3);
            Assert.Equal(r.tipColor.r, h.tipColor.r);
        }
    }

    [Fact]
    public void LengthStaysBetweenTheShavedLengthAndMaxAndCurlAndFrizzBelowTheirLimit()
    {
        Do("scene Salon", "wait 1");
        Hair h = Strand("hair_01");
        h.length = 9;
        h.limitLength();
        Assert.Equal(h.maxLength, h.length, 3);
        Assert.Equal(h.maxLength, Vector2.Distance(h.p[0], h.p[1]) + Vector2.Distance(h.p[1], h.p[2]) + Vector2.Distance(h.p[2], h.p[3]), 3);
        h.length = 0;
        h.ensureMinimumLength();
        Assert.Equal(0.08f, h.length, 3);
        h.curlFactor = 3;
        h.frizzFactor = -1;
        h.updateCurlFactor();
        Assert.Equal(0.96f, h.curlFactor, 3);
        Assert.Equal(0f, h.frizzFactor, 3);
    }

    [Fact]
    public void UntouchedStrandsStayWhereTheHaircutPutThemAndAPushedOneSettles()
    {
        Do("scene Salon", "wait 1");
        var before = Holder.hairs.Select(h => h.p[3]).ToArray();
        Do("wait 3");
        Assert.Equal(before, Holder.hairs.Select(h => h.p[3]).ToArray());
        Hair pushed = Strand("hair_08");
        pushed.p[3] += new Vector2(0, 0.3f);
        pushed.limitLength();
        float raised = pushed.transform.TransformPoint(pushed.p[3]).y;
        pushed.goDownFramesLeft = 10;
        Holder.hairUpdates = 10;
        Do("wait 0.5");
        Assert.True(pushed.transform.TransformPoint(pushed.p[3]).y < raised - 0.01f);
    }

    static HairSaveData[] Records(string haircut)
    {
        var bytes = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "HairCuts", haircut + ".bytes"));
        using var r = new BinaryReader(new MemoryStream(bytes));
        var list = new System.Collections.Generic.List<HairSaveData>();
        while (r.PeekChar() >= 0) list.Add(HairSaveData.ReadFromBinary(r));
        return list.ToArray();
    }
}
