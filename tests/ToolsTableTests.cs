using System.Linq;
using UnityEngine;

public class ToolsTableTests : Game
{
    static SharedGameState State => SharedGameState.Instance;

    [Fact]
    public void TappingAToolOnThePageInUseChoosesIt()
    {
        Do("scene Salon", "wait 2", "tap Scissors", "wait 0.5");
        Assert.Equal(ActiveTool.kCut, State.activeTool);
        Assert.Equal(GameObject.Find("Scissors").transform.position.x, GameObject.Find("SelectedToolMarker").transform.position.x, 3);
    }

    [Fact]
    public void ASwipeMovesOnePageAndSelectsItsToolAndTheEndsStopIt()
    {
        Do("scene Salon", "wait 2", "drag 700,30 300,30 0.15", "wait 2");
        Assert.Equal(ActiveTool.kCamera, State.activeTool);
        Do("drag 700,30 300,30 0.15", "wait 2", "drag 700,30 300,30 0.15", "wait 2");
        Assert.Equal("AccessoryPage", PageInUse());
        Do("drag 700,30 300,30 0.15", "wait 2");
        Assert.Equal(GameObject.Find("AccessoryPage").transform.position.x, GameObject.Find("CameraHolder").transform.position.x, 2);
    }

    [Fact]
    public void AToolOnAPageNotInUseOnlyDragsTheTable()
    {
        // just after a swipe to the photo page the cut page's Grow is still on the screen
        Do("scene Salon", "wait 2", "drag 700,30 300,30 0.15", "wait 0.05", "down Grow", "up", "wait 1");
        Assert.Equal(ActiveTool.kCamera, State.activeTool);
    }

    [Fact]
    public void TouchingTheInteractiveToolPicksItUpAndLettingGoPutsItBack()
    {
        Do("scene Salon", "wait 2", "drag 300,30 700,30 0.15", "wait 2", "down Shower", "wait 0.2");
        Assert.Equal(ActiveTool.kShower, State.activeTool);
        Assert.True(Logged("plays shower_active"));
        Do("up", "wait 0.5");
        Assert.True(Logged("plays shower_inactive"));
    }

    static string PageInUse() => Object.FindObjectOfType<ToolsTable>().GetComponentsInChildren<ToolGroup>()
        .OrderBy(g => Mathf.Abs(g.transform.localPosition.x - GameObject.Find("CameraHolder").transform.position.x)).First().name;
}
