// Stand-in for the game's server: a WebSocketSharp server on 127.0.0.1 whose answers come from what it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;

public class GameServer : WebSocketBehavior {
    class Account { public long id; public string name, pass; }
    static Dictionary<string, Account> accounts = new();
    static string[] notices = { "Chào mừng bạn đến với câu lạc bộ!" };
    static WebSocketServer server;

    static void Main(string[] args) {
        int port = int.Parse(args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("GAME_PORT") ?? "7070");
        Start(port);
        Console.WriteLine("game server on ws://127.0.0.1:" + port + "/; type a push: COMMAND b:1 s:2 i:3 l:4 a:ascii u:utf8 text n:one|two");
        for (string line; (line = Console.ReadLine()) != null;) if (line.Trim() != "") Push(line);
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start(int port) {
        server = new WebSocketServer(IPAddress.Loopback, port, false);
        server.AddWebSocketService<GameServer>("/");
        server.Start();
    }

    // The command, then each value marked with its type: b byte, s short, i int, l long,
    // a ASCII, u UTF-8, n strings split by |.
    public static void Push(string line) {
        var parts = Regex.Split(line.Trim(), @" (?=[bsilaun]:)");
        var m = new OutBounMessage(parts[0]);
        m.addHead();
        foreach (var p in parts.Skip(1)) {
            var v = p.Substring(2);
            switch (p[0]) {
                case 'b': m.writeByte(int.Parse(v)); break;
                case 's': m.writeShort(int.Parse(v)); break;
                case 'i': m.writeInt(int.Parse(v)); break;
                case 'l': m.writeLong(long.Parse(v)); break;
                case 'a': m.writeAcii(v); break;
                case 'u': m.writeString(v); break;
                case 'n': WriteStrings(m, v.Split('|')); break;
            }
        }
        server.WebSocketServices.Broadcast(OutBounMessage.pack(m.getReq(), false));
    }

    static void WriteStrings(OutBounMessage m, string[] list) {
        m.writeShort(list.Length);
        foreach (var s in list) m.writeString(s);
    }

    static Account Find(string key, string name) {
        if (!accounts.TryGetValue(key, out var a)) accounts[key] = a = new Account { id = accounts.Count + 1, name = name };
        return a;
    }

    protected override void OnMessage(MessageEventArgs e) {
        var req = InBoundMessage.unpack(e.RawData);
        var res = new OutBounMessage(req.cmd);
        res.addHead();
        Account a;
        lock (accounts) switch (req.cmd) {
            case "REGISTER_ACCOUNT_EX":
                req.readAscii();
                var name = req.readAscii();
                if (accounts.ContainsKey(name)) { Alert("Tên tài khoản đã tồn tại."); return; }
                Find(name, name).pass = req.readAscii();
                break;
            case "LOGIN_EX":
            case "LOGIN_NEW":
                req.readAscii();
                req.readAscii();
                if (req.readByte() == 12) a = Find("fb:" + req.readLongAscii(), "fb" + (accounts.Count + 1));
                else if (!accounts.TryGetValue(req.readAscii(), out a) || a.pass != req.readString()) { Alert("Sai tên tài khoản hoặc mật khẩu."); return; }
                Login(res, a);
                res.writeByte(0);
                res.writeByte(0);
                res.writeByte(0);
                break;
            case "LOGIN_NOW":
                req.readAscii();
                req.readAscii();
                req.readByte();
                a = Find("device:" + req.readString(), "guest" + (accounts.Count + 1));
                Login(res, a);
                // A device account has no name or password of its own: the client asks the player to refine it.
                res.writeString("Tài khoản " + a.name + " chưa có mật khẩu, hãy cập nhật tài khoản.");
                res.writeByte(1);
                break;
            case "PLAYER_PROFILE":
                var id = req.readLong();
                a = accounts.Values.First(x => x.id == id);
                res.writeAcii(a.name);
                res.writeString(a.name);
                res.writeAcii("0");
                res.writeByte(0);
                res.writeLong(10000);
                res.writeLong(0);
                res.writeAcii("");
                break;
            case "NOTIFY_ALL":
                WriteStrings(res, notices);
                break;
        }
        Send(OutBounMessage.pack(res.getReq(), false));
    }

    static void Login(OutBounMessage res, Account a) {
        res.writeLong(a.id);
        res.writeAcii("http://127.0.0.1/cdn/");
        res.writeString("/" + a.name);
        res.writeString("");
    }

    void Alert(string text) {
        var m = new OutBounMessage("ALERT");
        m.addHead();
        m.writeString(text);
        m.writeByte(0);
        Send(OutBounMessage.pack(m.getReq(), false));
    }
}
