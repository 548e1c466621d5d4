// The host's part: builds each scene that SceneManager.LoadScene names, runs the frames and takes typed commands.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Host {
    const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

    static Host() { SceneManager.build = Build; }

    static void Main() {
        Do("scene AssetBundleScene");
        Do("wait 0.1");
        for (string line; (line = Console.ReadLine()) != null;) {
            try { var output = Do(line); if (output != null) Console.WriteLine(output); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
    }

    // scene NAME, set PATH VALUE, call PATH [ARG], wait SECONDS, print PATH
    public static string Do(string line) {
        var a = line.TrimStart().Split(' ', 3);
        switch (a[0]) {
            case "scene": SceneManager.LoadScene(a[1]); break;
            case "wait": PlayerLoop.Run(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
            case "print": return Resolve(a[1]) + "";
            case "set": Resolve(a[1], a[2]); break;
            case "call": {
                var i = a[1].LastIndexOf('.');
                var o = Resolve(a[1].Substring(0, i));
                var m = (o as Type ?? o.GetType()).GetMethods().First(x => x.Name == a[1].Substring(i + 1) && x.GetParameters().Length == a.Length - 2);
                m.Invoke(o is Type ? null : o, a.Length > 2 ? new[] { Convert(a[2], m.GetParameters()[0].ParameterType) } : null);
                break;
            }
            default: return "commands: scene NAME, set PATH VALUE, call PATH [ARG], wait SECONDS, print PATH";
        }
        return null;
    }

    // A component type in the scene or a static class, then members, [index] or a component's type name; with a value, sets the last member.
    static object Resolve(string path, string value = null) {
        var parts = path.Split('.');
        var type = typeof(App).Assembly.GetType(parts[0]);
        object o = typeof(Object).IsAssignableFrom(type) ? Object.FindObjectOfType(type) : type;
        foreach (var part in parts.Skip(1)) {
            var m = Regex.Match(part, @"^(\w+)(?:\[(\d+)\])?$");
            var t = o as Type ?? o.GetType();
            var target = o is Type ? null : o;
            var f = t.GetField(m.Groups[1].Value, Members);
            var p = t.GetProperty(m.Groups[1].Value, Members);
            if (value != null && part == parts[^1]) {
                if (f != null) f.SetValue(target, Convert(value, f.FieldType));
                else p.SetValue(target, Convert(value, p.PropertyType));
                return null;
            }
            o = f != null ? f.GetValue(target) : p != null ? p.GetValue(target) : ((Component)o).GetComponent(m.Groups[1].Value);
            if (m.Groups[2].Success) o = ((IEnumerable)o).Cast<object>().ElementAt(int.Parse(m.Groups[2].Value));
        }
        return o;
    }

    static object Convert(string s, Type t) {
        if (t != typeof(Vector3) && t != typeof(Vector2)) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        var v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        return t == typeof(Vector2) ? new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
    }

    static void Build(string scene) {
        Console.WriteLine("scene " + scene);
        var types = scene switch {
            "LoadingScene" => new[] { typeof(LoadingControl) },
            "LoginScene" => new[] { typeof(LoginControll) },
            "LobbyScene" => new[] { typeof(TopManager), typeof(MorePanel), typeof(TableList), typeof(RulePanelControll) },
            _ => new[] { typeof(App).Assembly.GetType(scene) }
        };
        foreach (var type in types) {
            var c = Add(new GameObject(type.Name), type);
            if (c is RulePanelControll r)
                r.rules = Enumerable.Range(0, 7).Select(i => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "rules", i + ".txt")))).ToArray();
            if (c is BoardDK b) {
                b.cardList = new();
                for (int i = 0; i < 5; i++) {
                    var card = new GameObject("card" + i);
                    card.transform.SetParent(b.defaultHolder.transform);
                    card.AddComponent<CanvasGroup>();
                    b.cardList.Add(card.AddComponent<CardDK>());
                }
            }
            if (c is CombineChildren) {
                // Two children share material A, one has B, the next has both, and the last has no renderer.
                c.transform.position = new Vector3(10, 0, 0);
                Material ma = new() { name = "A" }, mb = new() { name = "B" };
                var materials = new[] { new[] { ma }, new[] { ma }, new[] { mb }, new[] { ma, mb } };
                for (int i = 0; i <= materials.Length; i++) {
                    var part = new GameObject("part" + i);
                    part.transform.SetParent(c.transform);
                    part.transform.localPosition = new Vector3(i, i, 0);
                    part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, triangles = new[] { 0, 1, 2 } };
                    if (i < materials.Length) part.AddComponent<MeshRenderer>().sharedMaterials = materials[i];
                }
            }
        }
    }

    // Fills the empty public fields that hold objects, as a scene file would: arrays get seven.
    static Component Add(GameObject go, Type type) {
        var c = go.AddComponent(type);
        foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (f.GetValue(c) != null || e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e)) continue;
            var list = Array.CreateInstance(e, f.FieldType.IsArray ? 7 : 1);
            for (int i = 0; i < list.Length; i++) {
                var child = new GameObject(f.Name);
                child.transform.SetParent(go.transform);
                list.SetValue(e == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(e) ? child.transform : child.AddComponent(e), i);
            }
            f.SetValue(c, f.FieldType.IsArray ? list : list.GetValue(0));
        }
        return c;
    }
}
