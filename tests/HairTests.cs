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

    static HairSaveData[] Records(string haircut)
    {
        var bytes = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "HairCuts", haircut + ".bytes"));
        using var r = new BinaryReader(new MemoryStream(bytes));
        var list = new System.Collections.Generic.List<HairSaveData>();
        while (r.PeekChar() >= 0) list.Add(HairSaveData.ReadFromBinary(r));
        return list.ToArray();
    }
}
