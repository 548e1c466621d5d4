/*
 * Checks that lines pushed by the server after login reach the right place in the lobby UI or in
 * CPlayer. Login enters the lobby as a guest through the LoginTests helpers, and Push sends one
 * line through GameServer and polls until its effect shows. Lines pushed without waiting are
 * checked through a later push that is waited on.
 */
using System;
using Xunit;
using Object = UnityEngine.Object;

public class PushTests
{
    // Logged in, in the lobby, with the handlers kept.
    static LoadingControl Login()
    {
        LoginTests.Start();
        LoginTests.Do("call LoginControll.PlayNow");
        LoginTests.Eventually(() => LoginTests.InLobby);
        return LoadingControl.instance;
    }

    static void Push(string line, Func<bool> shown)
    {
        GameServer.Push(line);
        LoginTests.Eventually(shown);
    }

    [Fact]
    public void UnreadPrivateMessageBroadcastAndChatAreShown()
    {
        var l = Login();
        Push("PM.UNREAD i:3", () => CPlayer.unread == 3);
        // The "||" in the body becomes a blank line ("\n\n"), and the sender's name is put before
        // the text.
        Push("PM.CREATE l:9 a:alice n:xin chào||bạn", () => l.messageText.text == "alice: xin chào\n\nbạn");
        // Pushed without waiting; by the time the later chat line is shown, the table channel is
        // expected to be still empty, unlike after the b:2 broadcast below.
        GameServer.Push("BROADCAST a:bob n:ẩn a:x b:3");
        Push("CHAT.MSG b:0 a:carol u:chào cả nhà", () => l.channelTexts[LoadingControl.CHANNEL_GENERAL].text == "carol: chào cả nhà");
        Assert.Equal("", l.channelTexts[LoadingControl.CHANNEL_TABLE].text);
        Push("BROADCAST a:bob n:thông báo a:x b:2", () => l.channelTexts[LoadingControl.CHANNEL_TABLE].text == "bob: thông báo");
    }

    [Fact]
    public void OwnBalanceChangedSetsBothBalancesAndTellsOfTheChange()
    {
        Login();
        string told = "";
        CPlayer.onChange += (key, value) => told += key + value + " ";
        // The handler appends each key with its value, so the expected string means one chip event
        // of 500 and then one man event of 20, in that order.
        Push("BALANCE_CHANGED b:-1 l:500 l:20", () => told == "chip500 man20 ");
        Assert.Equal(500, CPlayer.chipBalance);
        Assert.Equal(20, CPlayer.manBalance);
    }

    [Theory]
    [InlineData("1", "TLMNControler")]
    [InlineData("xocdia", "XocDiaControler")]
    [InlineData("maubinh", "MauBinhController")]
    [InlineData("0", "PhomController")]
    [InlineData("xito", "XiToController")]
    [InlineData("blackjack", "XiDachController")]
    [InlineData("chan", "ChanController")]
    [InlineData("poker", "PokerController")]
    public void SeatBalanceReachesTheOpenGame(string gameName, string controller)
    {
        Login();
        // Each game's scene is loaded and CPlayer.gameName set to that game's name, so that b:2 is
        // routed to seat 2 of the open controller; the print command returns the seat's text for
        // the poll.
        LoginTests.Do("scene " + controller, "wait 0.05", "set CPlayer.gameName " + gameName);
        Push("BALANCE_CHANGED b:2 l:777 l:0", () => Host.Do("print " + controller + ".balanceTexts[2].text") == "777");
    }

    [Fact]
    public void AlertsAndInvitesAreShown()
    {
        var l = Login();
        Push("ALERT u:Bạn không được vào chơi do không đủ chip b:0", () => l.notEnoughChipText.text == "Bạn không được vào chơi do không đủ chip");
        Assert.True(l.notEnoughChipText.gameObject.activeSelf);
        // The doubled backslash sends a literal "\n" in the line, which must show as a real line
        // break.
        Push("ALERT u:Bàn đã đầy.\\nMời chọn bàn khác. b:0", () => l.errorText.text == "Bàn đã đầy.\nMời chọn bàn khác.");

        var tables = Object.FindObjectOfType<TableList>();
        Push("INVITE a:bob b:1 s:12 u:Bob b:0 b:1", () => tables.invitation.text == "Bob mời bạn vào bàn 12");
        l.bandInvitation = true;
        // With bandInvitation on, this invite to table 13 must not replace the shown text; the
        // PM.UNREAD push that follows is waited on to make sure it has been handled.
        GameServer.Push("INVITE a:bob b:1 s:13 u:Bob b:0 b:1");
        Push("PM.UNREAD i:8", () => CPlayer.unread == 8);
        l.bandInvitation = false;
        Assert.Equal("Bob mời bạn vào bàn 12", tables.invitation.text);
    }
}
