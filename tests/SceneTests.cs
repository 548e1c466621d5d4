/*
 * Checks scene behaviours by sampling their state at set times: a value-passing button listener,
 * moving and yoyoing objects, a card board that fires, fades and resets, mesh combining, lobby
 * panels and a one-instance TopManager. Time passes through "wait" commands run by LoginTests.Do,
 * so positions are compared with Near rather than exactly. Scene tests share loaded scenes and
 * statics with the login and push tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests
{
    /// <summary>
    /// Each axis may differ by at most 0.1 either way, e.g. an expected x of -1 accepts values from
    /// -1.1 to -0.9.
    /// </summary>
    internal static void Near(float x, float y, float z, Vector3 v)
    {
        Assert.InRange(v.x, x - 0.1f, x + 0.1f);
        Assert.InRange(v.y, y - 0.1f, y + 0.1f);
        Assert.InRange(v.z, z - 0.1f, z + 0.1f);
    }

    [Fact]
    public void ButtonPassesTheValueGivenWithTheListener()
    {
        var button = new GameObject().AddComponent<Button>();
        int got = 0;
        // The extension stores 7 with the listener, and invoking onClick hands it to the lambda.
        button.AddEventListener(x => got = x, 7);
        button.onClick.Invoke();
        Assert.Equal(7, got);
    }

    [Fact]
    public void BasicsMoveRelativeToTheStartAndYoyo()
    {
        // cubeA is moved to 1,0,0 before any motion, and the 0.03 beyond one second lets the first
        // leg finish.
        LoginTests.Do("scene Basics", "set Basics.cubeA.position 1,0,0", "wait 1.03");
        var b = Object.FindObjectOfType<Basics>();
        Near(-1, 2, 0, b.cubeA.position);
        Near(-2, 2, 0, b.cubeB.position);
        LoginTests.Do("wait 0.5");
        // Half a second later both cubes have moved by +0.55 in x and -0.55 in y, the same step
        // each, so cubeB stays one unit left of cubeA on the way back.
        Near(-0.45f, 1.45f, 0, b.cubeA.position);
        Near(-1.45f, 1.45f, 0, b.cubeB.position);
    }

    [Fact]
    public void SequenceMovesRotatesThenScalesAndYoyos()
    {
        LoginTests.Do("scene Sequences", "wait 2.03");
        var t = Object.FindObjectOfType<Sequences>().target;
        Near(4, 2, 0, t.position);
        Near(1, 0.2f, 1, t.localScale);
        // Subtracting the position leaves only rotation and scale, and with x scale 1 the local x
        // axis now points to (-0.707, 0, -0.707).
        Near(-0.707f, 0, -0.707f, t.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0)) - t.position);
        LoginTests.Do("wait 1");
        Near(2.95f, 2, 0, t.position);
        Near(1, 1, 1, t.localScale);
    }

    [Fact]
    public void BoardDealsFiresFadesHidesAndStartsAgain()
    {
        LoginTests.Do("scene BoardDK", "wait 0.6");
        var board = Object.FindObjectOfType<BoardDK>();
        var cards = board.cardList;
        Assert.All(cards, c => Assert.Equal(board.holder.transform, c.transform.parent));
        Assert.InRange(((RectTransform)cards[2].transform).anchoredPosition.x, 920, 950);
        // Cards 0 and 1 are placed at y 190 while card 2 stays; after firing, card 0 no longer
        // blocks raycasts and card 2 still does.
        LoginTests.Do("set BoardDK.cardList[0].transform.position 0,190,0", "set BoardDK.cardList[1].transform.position 0,190,0", "call BoardDK.fireCard");
        Assert.False(cards[0].GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.True(cards[2].GetComponent<CanvasGroup>().blocksRaycasts);
        LoginTests.Do("wait 0.5", "call BoardDK.fireCard", "wait 0.4");
        // After the second fire and 0.4 seconds, card 1 is at half alpha while the unfired card 2
        // stays at 1.
        Assert.Equal(0.5f, cards[1].GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, cards[2].GetComponent<CanvasGroup>().alpha);
        LoginTests.Do("call BoardDK.fireCard");
        Assert.False(cards[0].gameObject.activeSelf);
        Assert.True(cards[2].gameObject.activeSelf);

        LoginTests.Do("set BoardDK.cardList[2].transform.position 0,190,0", "call BoardDK.fireCard", "call BoardDK.startMatch");
        // startMatch undoes everything: every card is active, fully opaque and back under
        // defaultHolder rather than holder.
        Assert.All(cards, c => Assert.True(c.gameObject.activeSelf && c.GetComponent<CanvasGroup>().alpha == 1 && c.transform.parent == board.defaultHolder.transform));
        // With no card moved to y 190 after the reset, firing leaves card 2 unfaded.
        LoginTests.Do("call BoardDK.fireCard", "wait 0.4");
        Assert.False(cards[2].isFaded);
        Assert.Equal(1f, cards[2].GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void CombineChildrenMakesOneMeshPerMaterialInLocalSpace()
    {
        LoginTests.Do("scene CombineChildren", "wait 0.05");
        var c = Object.FindObjectOfType<CombineChildren>();
        // Combined meshes are keyed by their material name, so two entries mean one mesh for each
        // of materials A and B.
        var combined = c.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh").ToDictionary(f => f.GetComponent<Renderer>().sharedMaterial.name, f => f.mesh);
        Assert.Equal(2, combined.Count);
        // Six indices from 0 to 5 form two triangles over six vertices.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, combined["A"].triangles);
        Near(1, 1, 0, combined["A"].vertices[3]);
        Near(2, 3, 0, combined["B"].vertices[2]);
        var parts = c.transform.Cast<Transform>().Where(t => t.name.StartsWith("part")).ToArray();
        // Cast enumerates direct children only; of the five children named part, only the fourth
        // still has a Renderer.
        Assert.Equal(new[] { false, false, false, true, false }, parts.Select(p => p.GetComponent<Renderer>() != null));
    }

    [Fact]
    public void MorePanelSwapsWithTheMiniGamePanel()
    {
        // Start is run first so LoadingControl.instance exists when its miniGamePanel is read.
        LoginTests.Start();
        LoginTests.Do("scene LobbyScene", "call MorePanel.openPanel");
        var more = Object.FindObjectOfType<MorePanel>().gameObject;
        Assert.True(more.activeSelf && !LoadingControl.instance.miniGamePanel.activeSelf);
        LoginTests.Do("call MorePanel.closePanel");
        Assert.True(!more.activeSelf && LoadingControl.instance.miniGamePanel.activeSelf);
    }

    [Fact]
    public void RulesShowAndTabsSwitchThenCloseReturnsToTheFirst()
    {
        LoginTests.Do("scene LobbyScene", "wait 0.05");
        var r = Object.FindObjectOfType<RulePanelControll>();
        Assert.StartsWith("Quy định chung", r.mainTxts[0].text);
        Assert.StartsWith("Tiến lên", r.rulesTxt.text);
        // Each toggle is switched on and then its handler is called with the same index.
        LoginTests.Do("set RulePanelControll.topToggle[2].isOn true", "call RulePanelControll.changeTopToggle 2", "set RulePanelControll.botToggle[3].isOn true", "call RulePanelControll.changeBotToggle 3");
        Assert.False(r.mainPanel[0].activeSelf);
        Assert.True(r.mainPanel[2].activeSelf);
        Assert.StartsWith("Xì tố", r.rulesTxt.text);
        Assert.False(r.botToggle[0].isOn);
        LoginTests.Do("call RulePanelControll.Close");
        Assert.True(r.mainPanel[0].activeSelf);
        Assert.False(r.mainPanel[2].activeSelf);
        Assert.StartsWith("Tiến lên", r.rulesTxt.text);
        // Close brings back the first main panel and the first rules text, and turns the chosen
        // bottom toggle off again.
        Assert.False(r.botToggle[3].isOn);
    }

    [Fact]
    public void TopManagerKeepsTheFirstUntilItsSceneIsGone()
    {
        LoginTests.Do("scene LobbyScene", "wait 0.05");
        var first = TopManager.instance;
        var copy = new GameObject().AddComponent<TopManager>();
        LoginTests.Do("wait 0.05");
        // Unity's == reports a destroyed object as null, so the added copy has removed itself
        // within the wait while the first stays.
        Assert.True(copy == null);
        Assert.Same(first, TopManager.instance);
        LoginTests.Do("scene LobbyScene", "wait 0.05");
        // Loading the scene again replaces the old instance with a new one.
        Assert.NotSame(first, TopManager.instance);
        Assert.True(TopManager.instance != null);
    }
}
