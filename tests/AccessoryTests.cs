using System.Linq;
using UnityEngine;

public class AccessoryTests : Game
{
    Accessories Box => GameObject.Find("AccessoryBox").GetComponent<Accessories>();
    Accessory Spawned(string name) => Box.spawnedAccessories.First(a => a.name == name).GetComponent<Accessory>();

    void OpenTheBox() => Do("scene Salon", "wait 2", "drag 700,30 300,30 0.2", "wait 0.5", "drag 700,30 300,30 0.2", "wait 0.5", "drag 700,30 300,30 0.2", "wait 1.5");

    string At(Hair h, int index)
    {
        var p = host.ScreenPoint(h.transform.TransformPoint(h.customLineRenderer.m_Points[index].position)).Value;
        return (int)p.x + "," + (int)p.y;
    }

    // a front strand, and a back one (whose accessory sits a little further back) laid clear of the front ones
    [Theory]
    [InlineData("hair_05", 0)]
    [InlineData("hair_18", 0.6f)]
    public void AClipDroppedOnAStrandStaysOnItAndFollowsIt(string name, float layClear)
    {
        OpenTheBox();
        Hair strand = Strand(name);
        strand.p[3] += new Vector2(0, layClear);
        strand.UpdatePositions();
        Do("drag Clip " + At(strand, 12) + " 0.5", "wait 0.5");
        Accessory clip = Spawned("Clip");
        Assert.Contains(clip, strand.accessories);
        strand.p[3] += new Vector2(0.2f, 0);
        strand.UpdatePositions();
        Do("wait 0.1");
        Assert.Equal(strand.transform.TransformPoint(strand.customLineRenderer.m_Points[clip.pointIndex].position).x, clip.transform.position.x, 1);
    }

    [Fact]
    public void AHatDroppedOnTheHeadSitsOnTheHatsCollider()
    {
        OpenTheBox();
        Do("drag Hat HatsCollider 0.5", "wait 0.5");
        Assert.Equal("HatsCollider", Spawned("Hat").transform.parent.name);
    }

    [Fact]
    public void OneDroppedOnNothingFallsAndIsGone()
    {
        OpenTheBox();
        Do("drag Clip 60,700 0.5", "wait 0.2");
        Assert.Empty(Box.spawnedAccessories);
        Do("wait 1");
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Accessory"), a => a.GetComponent<Accessory>() != null);
    }

    [Fact]
    public void CuttingAStrandBelowItsAccessoryMakesTheAccessoryFall()
    {
        OpenTheBox();
        Hair strand = Strand("hair_05");
        Do("drag Clip " + At(strand, 14) + " 0.5", "wait 0.5");
        Do("drag 300,30 700,30 0.2", "wait 0.5", "drag 300,30 700,30 0.2", "wait 0.5", "drag 300,30 700,30 0.2", "wait 1.5", "tap Scissors");
        var a = host.ScreenPoint(strand.transform.TransformPoint(strand.customLineRenderer.m_Points[5].position)).Value;
        Do($"drag {a.x},{a.y + 30} {a.x},{a.y - 30} 0.3", "wait 0.2");
        Assert.Empty(strand.accessories);
        Assert.Empty(Box.spawnedAccessories);
    }
}
