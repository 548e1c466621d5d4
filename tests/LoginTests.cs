/*
 * Drives the login, registration and password-recovery screens end to end against a local
 * GameServer, using text commands passed to Host.Do and direct reads of component fields. The
 * static constructor runs once, before any test, to start the server and point the client at it
 * through environment variables. Each test then calls Start to reload the loading scene and get
 * the current LoginControll. Server replies arrive over later frames, so those checks poll with
 * Eventually, while checks the client makes by itself are read at once through Error. PushTests
 * and SceneTests reuse Start, Do, Eventually and InLobby.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;
using Object = UnityEngine.Object;

public class LoginTests
{
    static LoginTests()
    {
        // Port 0 makes the system pick a free loopback port; the listener is stopped only to learn
        // that number, which the server and the GAME_SERVER address then share.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        GameServer.Start(port);
        Environment.SetEnvironmentVariable("GAME_SERVER", "ws://127.0.0.1:" + port + "/");
        // A fresh temporary file for PLAYERPREFS means remembered logins start empty on each run,
        // not carried over from a previous one.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
    }

    internal static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    // From the start, as the program runs: the login screen is open afterwards.
    internal static LoginControll Start()
    {
        // Removes the LoadingControl instance an earlier test left behind, so every test starts
        // from the scene load rather than from leftover state; the 0.1 wait gives the scene time
        // to create its LoginControll before the lookup.
        if (LoadingControl.instance != null) Object.Destroy(LoadingControl.instance.gameObject);
        Do("scene AssetBundleScene", "wait 0.1");
        return Object.FindObjectOfType<LoginControll>();
    }

    // Runs frames until done holds, for five seconds at most, as replies take their time.
    internal static void Eventually(Func<bool> done)
    {
        // Each pass advances the player loop by 0.01; the final assert re-checks done so a
        // condition that held on the last frame still passes, and one that never held fails the
        // test.
        for (int i = 0; i < 300 && !done(); i++) UnityEngine.PlayerLoop.Run(0.01f);
        Assert.True(done());
    }

    static string Error => LoadingControl.instance.errorText.text;

    /// <summary>
    /// Reaching the lobby is judged only by a TopManager existing in the scene.
    /// </summary>
    internal static bool InLobby => Object.FindObjectOfType<TopManager>() != null;

    static void Register(string user, string pass, string pass2)
    {
        // An empty argument leaves nothing after the last space of a set command, which is how the
        // theory rows clear a field.
        Do("set LoginControll.userNameToReg.text " + user, "set LoginControll.passToReg.text " + pass, "set LoginControll.pass2ToReg.text " + pass2, "call LoginControll.reg");
    }

    [Fact]
    public void StartOpensTheLoginScreenWithTheBuildTime()
    {
        Assert.Equal(App.getBuildTime(), Start().verText.text);
    }

    [Fact]
    public void NavigationAndDialogsOpenAndClose()
    {
        var c = Start();
        Do("call LoginControll.clickOnNormelorGame");
        Assert.True(c.loginPanel.activeSelf && c.backBtn.activeSelf && !c.fbPanel.activeSelf);
        Do("call LoginControll.back");
        Assert.True(!c.loginPanel.activeSelf && !c.backBtn.activeSelf && c.fbPanel.activeSelf);
        Do("call LoginControll.clickOnRegBtn");
        Assert.True(c.regPanel.activeSelf && !c.loginPanel.activeSelf);
        // Passing false does not close the dialog: after the 0.3 wait both the dialog and the
        // black backing are still shown.
        Do("call LoginControll.openLossPastDialog", "call LoginControll.closeLossPastDialog false", "wait 0.3");
        Assert.True(c.dialogPanel.activeSelf && c.blackPanel.activeSelf);
        Do("wait 0.3", "call LoginControll.openRegisterDialog");
        Assert.True(!c.dialogPanel.activeSelf && c.registerPanel.activeSelf);
        // With true, every dialog and the black backing are gone once 0.6 has passed.
        Do("call LoginControll.closeRegisterDialog", "call LoginControll.closeLossPastDialog true", "wait 0.6");
        Assert.False(c.registerPanel.activeSelf || c.clientDialogPanel.activeSelf || c.blackPanel.activeSelf);
    }

    [Fact]
    public void LoginRefusesEmptyFieldsAndAWrongPassword()
    {
        Start();
        // The name is checked before the password, so with both empty only the name message
        // appears; the password message needs a name (nobody1) first.
        Do("set LoginControll.user.text ", "set LoginControll.pass.text ", "call LoginControll.login 0");
        Assert.Equal("Vui lòng nhập tên tài khoản.", Error);
        Do("set LoginControll.user.text nobody1", "call LoginControll.login 0");
        Assert.Equal("Vui lòng nhập mật khẩu.", Error);
        Do("set LoginControll.pass.text wrong1", "call LoginControll.login 0");
        // A wrong password passes the client checks and is refused by the server, so its message
        // comes later and is polled.
        Eventually(() => Error == "Sai tên tài khoản hoặc mật khẩu.");
        Assert.False(InLobby);
    }

    [Fact]
    public void RegisterLogsInThenTheRememberedLoginReachesTheLobby()
    {
        Start();
        // The server's reply comes later than the client's first half second.
        var accounts = typeof(GameServer).GetField("accounts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Another thread holds the monitor of the server's private static accounts object for 2500
        // ms; Eventually keeps running frames during that time.
        new Thread(() => { lock (accounts) Thread.Sleep(2500); }).Start();
        Register("carol99", "secret1", "secret1");
        Eventually(() => InLobby);
        Assert.Equal("carol99", CPlayer.nickName);

        var c = Start();
        // A second Start shows the registered name and password in the login fields, read back
        // from the PLAYERPREFS file.
        Assert.Equal("carol99 secret1", c.user.text + " " + c.pass.text);
        Do("call LoginControll.login 0");
        Eventually(() => InLobby);
        Assert.Equal("http://127.0.0.1/cdn/ /carol99 10000", CPlayer.cdn + " " + CPlayer.currPath + " " + CPlayer.chipBalance);
        Assert.Equal("Chào mừng bạn đến với câu lạc bộ!", LoadingControl.instance.notifyText.text);

        Start().toogle_rememberPass.isOn = false;
        Do("call LoginControll.login 0");
        Eventually(() => InLobby);
        c = Start();
        // The double space is the empty password: with the remember toggle off, the name is kept
        // while the password and the toggle state come back empty and False.
        Assert.Equal("carol99  False", c.user.text + " " + c.pass.text + " " + c.toogle_rememberPass.isOn);
    }

    /// <summary>
    /// Each row fills the earlier fields well enough to pass their rules so the next rule fires,
    /// e.g. "abc" fails the 6 to 20 length rule before the character rule is reached, while
    /// "abc_def" is long enough but has an underscore.
    /// </summary>
    [Theory]
    [InlineData("", "", "", "Bạn chưa điền tên tài khoản.")]
    [InlineData("abc", "", "", "Tên tài khoản có độ dài từ 6-20 kí tự.")]
    [InlineData("abc_def", "", "", "Tài khoản chỉ gồm các ký tự a-z, các số 0-9 và không được chứa ký tự đặc biệt")]
    [InlineData("abcdef", "", "", "Bạn chưa điền mật khẩu.")]
    [InlineData("abcdef", "abc", "", "Mật khẩu phải có độ dài từ 6 kí tự.")]
    [InlineData("abcdef", "abc$def", "", "Mật khẩu chỉ gồm các ký tự a-z, các số 0-9 và không được chứa ký tự đặc biệt")]
    [InlineData("abcdef", "abcdef", "", "Bạn chưa xác nhận mật khẩu.")]
    [InlineData("abcdef", "abcdef", "abc", "Mật khẩu phải có độ dài từ 6 kí tự.")]
    [InlineData("abcdef", "abcdef", "abc$def", "Mật khẩu xác nhận chỉ gồm các ký tự a-z, các số 0-9 và không được chứa ký tự đặc biệt")]
    [InlineData("abcdef", "abcdef", "abcdeg", "Mật khẩu không khớp.")]
    public void RegisterRefusesEachRule(string user, string pass, string pass2, string message)
    {
        Start();
        Register(user, pass, pass2);
        // Read right after reg with no Eventually, so all these refusals come from the client
        // without a server reply.
        Assert.Equal(message, Error);
    }

    [Fact]
    public void RegisterWithATakenNameShowsTheAlertAndNoLogin()
    {
        Start();
        Register("dave123", "secret1", "secret1");
        Eventually(() => InLobby);
        Start();
        Register("dave123", "other11", "other11");
        Eventually(() => Error == "Tên tài khoản đã tồn tại.");
        // The extra second shows that no login follows the alert, not just that none has arrived
        // yet.
        Do("wait 1");
        Assert.False(InLobby);
    }

    [Fact]
    public void FacebookLoginNeedsASignedInToken()
    {
        Start();
        Do("call LoginControll.loginFacebook");
        Assert.Equal("Bạn chưa đăng nhập Facebook", Error);
        Environment.SetEnvironmentVariable("FB_TOKEN", "token42");
        Do("call LoginControll.loginFacebook");
        // The variable is cleared right after the call, so the token must already have been read
        // during loginFacebook for CPlayer.fbToken to hold it.
        Environment.SetEnvironmentVariable("FB_TOKEN", null);
        Eventually(() => InLobby);
        Assert.Equal("token42", CPlayer.fbToken);
    }

    [Fact]
    public void PlayNowLogsInAndShowsTheRefineDialog()
    {
        Start();
        Do("call LoginControll.PlayNow");
        Eventually(() => InLobby);
        Assert.True(LoadingControl.instance.refineDialog.activeSelf);
        Assert.Contains("guest", LoadingControl.instance.refineText.text);
    }

    [Fact]
    public void ReqCancelClosesTheConnectionAndClearsTheForm()
    {
        var c = Start();
        // passToReg is filled only so the test can show that reqCancel clears it; the wrong login
        // keeps the socket busy long enough to see it connecting.
        Do("set LoginControll.passToReg.text secret1", "set LoginControll.user.text erin123", "set LoginControll.pass.text wrong1", "call LoginControll.login 0");
        Eventually(() => App.ws.getWS().isConnecting());
        Do("call LoginControll.reqCancel");
        Eventually(() => !App.ws.getWS().isConnecting());
        Assert.Equal("", c.passToReg.text);
    }

    [Fact]
    public void SendSmsChecksTheNameThenOpensTheSmsUrl()
    {
        Start();
        Do("call LoginControll.sendSMS");
        Assert.Equal("Vui lòng nhập tên tài khoản.", Error);
        Do("set LoginControll.userForGetPassText.text a", "call LoginControll.sendSMS");
        // "a" has one character, below the two-character minimum; "frank" passes and is placed in
        // the message body.
        Assert.Equal("Tài khoản phải có độ dài từ 2 ký tự.", Error);
        var output = new StringWriter();
        // Console output is redirected so the OpenURL line that the program prints can be
        // searched.
        Console.SetOut(output);
        Do("set LoginControll.userForGetPassText.text frank", "call LoginControll.sendSMS");
        Assert.Contains("OpenURL sms:7069?body=CGV MK frank", output.ToString());
    }
}
