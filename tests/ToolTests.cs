using System.Linq;
using UnityEngine;

// Each tool through a drag over a strand of Anton's haircut file: the touch goes through TouchHandler to
// CharacterHolder.HandleInput, as in the game.
public class ToolTests : Game
{
    Hair h;

    Hair Use(ActiveTool tool, string strand = "hair_04")
    {
        Do("scene Salon", "wait 2");
        SharedGameState.Instance.activeTool = tool;
        return h = Strand(strand);
    }

    Vector2 At(int index) => host.ScreenPoint(h.transform.TransformPoint(h.customLineRenderer.m_Points[index].position)).Value;

    // a drag along the strand from its root to its tip and back
    void Stroke(int times = 1)
    {
        var points = Enumerable.Range(0, h.lengthOfLineRenderer).Select(At).ToList();
        Do($"down {points[0].x},{points[0].y}");
        for (int t = 0; t < times; t++)
            foreach (var p in t % 2 == 0 ? points : Enumerable.Reverse(points))
                Do($"move {p.x},{p.y}", "wait 0.03");
        Do("up", "wait 0.1");
    }

    [Fact]
    public void CombMovesTheStrand()
    {
        Use(ActiveTool.kComb);
        var tip = h.p[3];
        var a = At(9);
        Do($"down {a.x},{a.y}", "wait 0.05", $"move {a.x + 10},{a.y + 10}", "wait 0.05", $"move {a.x + 20},{a.y + 20}", "wait 0.05", "up", "wait 0.1");
        Assert.NotEqual(tip, h.p[3]);
    }

    [Fact]
    public void CutShortensTheStrandsThePathCrossesAndNoOthers()
    {
        Use(ActiveTool.kCut);
        var a = At(10);
        var far = Holder.hairs.Where(x => x.customLineRenderer.m_Points.All(pt =>
            Vector2.Distance(host.ScreenPoint(x.transform.TransformPoint(pt.position)).Value, a) > 15)).ToDictionary(x => x, x => x.length);
        float length = h.length;
        var d = (At(11) - At(9)).normalized * 10;
        Do($"down {a.x - d.y},{a.y + d.x}", "wait 0.05", $"move {a.x + d.y},{a.y - d.x}", "wait 0.05", "up", "wait 0.1");
        Assert.True(h.length < length * 0.8f);
        Assert.All(far, f => Assert.Equal(f.Value, f.Key.length));
        var fallingPiece = host.Find("HairCutoff").GetComponent<MeshFilter>().sharedMesh;
        Do("wait 1");
        Assert.True(fallingPiece == null, "the falling piece's mesh goes with it");
    }

    [Fact]
    public void CurlRaisesTheCurl()
    {
        float before = Use(ActiveTool.kCurl).curlFactor;
        Stroke(3);
        Assert.True(h.curlFactor > before);
    }

    [Fact]
    public void FrizzRaisesTheFrizz()
    {
        float before = Use(ActiveTool.kFrizz).frizzFactor;
        Stroke(3);
        Assert.True(h.frizzFactor > before);
    }

    [Fact]
    public void StraightenLowersCurlAndFrizz()
    {
        Use(ActiveTool.kStraighten).curlFactor = 0.9f;
        h.frizzFactor = 0.1f;
        Stroke(3);
        Assert.True(h.frizzFactor < 0.1f && h.curlFactor < 0.9f);
    }

    [Fact]
    public void BlowdryDriesAWetStrandAndPushesIt()
    {
        Use(ActiveTool.kBlowDry).wetFactor = 1;
        var tip = h.p[3];
        Stroke(3);
        Assert.True(h.wetFactor < 1);
        Assert.NotEqual(tip, h.p[3]);
    }

    [Fact]
    public void ShampooPutsBubblesOn()
    {
        Use(ActiveTool.kShampoo);
        Stroke();
        Assert.NotEmpty(h.shampooParticles);
        Assert.True(h.shampooFactor > 0);
    }

    [Fact]
    public void ShowerRinsesTheBubblesAndWetsTheStrand()
    {
        Use(ActiveTool.kShampoo);
        Stroke();
        SharedGameState.Instance.activeTool = ActiveTool.kShower;
        Stroke(3);
        Assert.Empty(h.shampooParticles);
        Assert.True(h.wetFactor > 0);
    }

    [Fact]
    public void TowelRubsTheBubblesOffAndDries()
    {
        Use(ActiveTool.kShampoo);
        Stroke();
        h.wetFactor = 1;
        SharedGameState.Instance.activeTool = ActiveTool.kTowel;
        Stroke(3);
        Assert.Empty(h.shampooParticles);
        Assert.True(h.wetFactor < 1);
    }

    [Fact]
    public void ShaveLeavesStubbleAndRazorSmoothsIt()
    {
        Use(ActiveTool.kShave);
        Stroke();
        Assert.True(h.isShaved);
        Assert.Equal(0.08f, h.length, 3);
        SharedGameState.Instance.activeTool = ActiveTool.kRazor;
        Stroke(4);
        Assert.True(h.shaveFactor > 0);
    }

    [Fact]
    public void GrowLengthensAShavedStrandUpToItsLimit()
    {
        Use(ActiveTool.kShave);
        Stroke();
        SharedGameState.Instance.activeTool = ActiveTool.kGrow;
        var root = At(0);
        Do($"down {root.x},{root.y}");
        for (int i = 0; i < 240; i++) Do($"move {root.x + i % 2},{root.y}");
        Do("up");
        Assert.False(h.isShaved);
        Assert.True(h.length > 0.3f && h.length <= h.maxLength);
    }

    [Fact]
    public void PaintDyesTowardTheActiveColour()
    {
        Use(ActiveTool.kColor);
        SharedGameState.Instance.activeColor = new Color(0, 0, 1);
        int blue = h.tipColor.b, red = h.tipColor.r;
        Stroke(4);
        Assert.True(h.tipColor.b > blue && h.tipColor.r < red);
    }
}
