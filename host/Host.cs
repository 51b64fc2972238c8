/*
 * Sets up a headless player and turns typed command lines into simulated play. Setup resets the
 * engine, installs the scene builders as the build list and registers the prefab factories, and
 * Start runs Setup before Engine.Start. Execute splits a line into words and dispatches on the
 * first one. Tap and drag find active objects through Find, feed them synthetic pointer events and
 * step the engine a frame after each event. Find, Show and the drag code all read
 * Engine.LiveTransforms, so they only see objects that exist when the command runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: the build list, the prefabs, and the typed commands that drive the game
/// frame by frame (wait, tap, drag, key, resume, show, prefs, quit).
/// </summary>
public static class Host
{
    /// <summary>
    /// Each scene name is paired with the builder that creates its objects; this order is copied as
    /// is into Engine.BuildList.
    /// </summary>
    static readonly KeyValuePair<string, Action>[] Scenes =
    {
        new KeyValuePair<string, Action>("LaunchPage", LaunchScene.Create),
        new KeyValuePair<string, Action>("HomePage", HomeScene.Create),
        new KeyValuePair<string, Action>("LoadingPage", LoadingScene.Create),
        new KeyValuePair<string, Action>("StoryPage", StoryScene.Create),
        new KeyValuePair<string, Action>("MapPage", MapScene.Create),
        new KeyValuePair<string, Action>("level1", Level1Scene.Create),
        new KeyValuePair<string, Action>("level2", Level2Scene.Create),
        new KeyValuePair<string, Action>("level3", Level3Scene.Create),
        new KeyValuePair<string, Action>("level4", Level4Scene.Create),
        new KeyValuePair<string, Action>("level5", Level5Scene.Create),
        new KeyValuePair<string, Action>("level6", Level6Scene.Create),
        new KeyValuePair<string, Action>("level7", Level7Scene.Create),
        new KeyValuePair<string, Action>("EndPage", EndScene.Create),
    };

    /// <summary>Frames a drag takes to carry the tool from its place to the target.</summary>
    public const int DragFrames = 10;

    /// <summary>An empty player with the build list and prefabs, prefs kept in saveFolder; no scene yet.</summary>
    public static void Setup(string saveFolder)
    {
        // The engine is reset before the lists are refilled, and Prefabs is cleared so a factory
        // left by an earlier Setup cannot stay under a key that no builder registers now.
        Engine.Reset();
        PlayerPrefs.Folder = saveFolder;
        Engine.BuildList.Clear();
        Engine.BuildList.AddRange(Scenes);
        Engine.Prefabs.Clear();
        CommonPrefabs.Register();
        Level1Scene.Prefabs();
        Level2Scene.Prefabs();
        Level3Scene.Prefabs();
        Level4Scene.Prefabs();
        Level5Scene.Prefabs();
        Level6Scene.Prefabs();
        Level7Scene.Prefabs();
        EndScene.Prefabs();
    }

    /// <summary>Loads the first scene of the build list, as the player does at start.</summary>
    public static void Start(string saveFolder)
    {
        Setup(saveFolder);
        Engine.Start();
    }

    /// <summary>The active object of that name (or path "parent/child"), the one drawn last if several.</summary>
    public static GameObject Find(string name)
    {
        // A path is split at its first slash: "Panel/btn/icon" gives first "Panel" and rest
        // "btn/icon"; with no slash the lengths match and rest stays null.
        string first = name.Split('/')[0];
        string rest = name.Length > first.Length ? name.Substring(first.Length + 1) : null;
        GameObject found = null;
        // Every live transform with the first name is checked, and each later active match
        // overwrites found, so the last active one in LiveTransforms order wins; an inactive match
        // never clears an earlier hit.
        foreach (var t in Engine.LiveTransforms())
        {
            if (t.name != first) continue;
            var target = rest == null ? t : t.Find(rest);
            if (target != null && target.gameObject.activeInHierarchy) found = target.gameObject;
        }
        return found;
    }

    /// <summary>Runs one typed command; what happens is printed through the engine.</summary>
    public static void Execute(string line)
    {
        // Removing empty entries lets words be separated by runs of spaces; blank lines and lines
        // starting with # do nothing.
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "wait":
                // InvariantCulture makes "0.5" parse the same whatever the machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(words[1]);
                break;
            case "drag":
                // The optional third argument sets the hold frames, so "drag Tool1 girl 5" holds
                // for 5 frames and plain "drag Tool1 girl" holds for 1.
                Drag(words[1], words[2], words.Length > 3 ? int.Parse(words[3]) : 1);
                break;
            case "key":
                // Only escape is pressed; any other key name just advances one frame.
                if (words[1] == "escape") Input.PressKey(KeyCode.Escape);
                Engine.Step();
                break;
            case "resume":
                // The foreground message only reaches [GlobalManager] when it is active; the frame
                // is stepped either way.
                var manager = Find("[GlobalManager]");
                if (manager != null) manager.SendMessage("OnApplicationWillEnterForeground", null);
                Engine.Step();
                break;
            case "show":
                Engine.Log(Show(words[1]));
                break;
            case "prefs":
                foreach (var p in PlayerPrefs.All) Engine.Log("pref " + p.Key + " = " + p.Value);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Engine.Log("unknown command: " + line.Trim());
                break;
        }
    }

    static void Tap(string name)
    {
        var target = Find(name);
        if (target == null)
        {
            Engine.Log("tap " + name + ": no such active object");
            return;
        }
        // The result of Pointer.Tap is logged before the step, so the log shows the tap before
        // anything it sets off.
        Engine.Log("tap " + name + ": " + Pointer.Tap(target));
        Engine.Step();
    }

    static void Drag(string toolName, string targetName, int holdFrames)
    {
        var tool = Find(toolName);
        var target = Find(targetName);
        // Both ends must be active objects; the log names the first one that is missing.
        if (tool == null || target == null)
        {
            Engine.Log("drag: no active " + (tool == null ? toolName : targetName));
            return;
        }
        var handler = Pointer.DragHandler(tool);
        if (handler == null)
        {
            // When the tool takes no drag, the log names what covers it, if anything, so a drag
            // blocked by an overlay shows up in the log.
            var blocker = Pointer.Blocker(tool);
            Engine.Log("drag " + toolName + ": " + (blocker != null ? "blocked by " + blocker.name : "nothing to drag"));
            return;
        }
        // Both positions are read once, so a target that moves during the drag is not followed.
        Vector3 from = tool.transform.position, to = target.transform.position;
        ((IBeginDragHandler)handler).OnBeginDrag(Pointer.At(from));
        Engine.Step();
        // The ten OnDrag calls fall at 0.1, 0.2 … 1.0 of the way, so the last one lands exactly on
        // the target; with one hold frame a drag steps 1 + 10 + 1 + 1 = 13 frames in all.
        for (int i = 1; i <= DragFrames; i++)
        {
            handler.OnDrag(Pointer.At(Vector3.LerpUnclamped(from, to, (float)i / DragFrames)));
            Engine.Step();
        }
        for (int i = 0; i < holdFrames; i++) Engine.Step();
        ((IEndDragHandler)handler).OnEndDrag(Pointer.At(to));
        Engine.Log("drag " + toolName + " to " + targetName + " (" + holdFrames + " frames)");
        Engine.Step();
    }

    /// <summary>One object's state: active, position, and what its components show.</summary>
    public static string Show(string name)
    {
        var go = Find(name);
        if (go == null)
        {
            // With no active match, the whole name is compared with transform names only to tell
            // inactive from missing, so a "parent/child" path is not looked up here.
            var any = Engine.LiveTransforms().LastOrDefault(t => t.name == name);
            return any == null ? name + ": none" : name + ": inactive";
        }
        var parts = new List<string> { name + ": active", "position " + go.transform.position, "scale " + go.transform.localScale };
        // Components from the children are dropped, so only the object's own components are
        // described, disabled ones included.
        foreach (var c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
        {
            // Text is tested before Graphic because a Text is also a Graphic and would otherwise
            // be shown only as a colour; Image is handled inside the Graphic branch.
            if (c is Text) parts.Add("text \"" + ((Text)c).text + "\"");
            else if (c is Graphic) parts.Add((((Graphic)c).enabled ? "" : "hidden ") + "colour " + ((Graphic)c).color + (c is Image && ((Image)c).sprite ? " sprite " + ((Image)c).sprite.name : ""));
            else if (c is SpriteRenderer) parts.Add((((SpriteRenderer)c).enabled ? "" : "hidden ") + "colour " + ((SpriteRenderer)c).color + (((SpriteRenderer)c).sprite ? " sprite " + ((SpriteRenderer)c).sprite.name : ""));
            else if (c is Button) parts.Add("button " + (((Button)c).enabled ? "enabled" : "disabled"));
            else if (c is Toggle) parts.Add("toggle " + (((Toggle)c).isOn ? "on" : "off"));
            else if (c is Scrollbar) parts.Add("size " + ((Scrollbar)c).size.ToString("F2"));
            else if (c is Animator) parts.Add("animation " + ((Animator)c).state);
            else if (c is ParticleSystem) parts.Add("particles " + (((ParticleSystem)c).isPlaying ? "playing" : "stopped"));
            else if (c is CanvasGroup) parts.Add("alpha " + ((CanvasGroup)c).alpha.ToString("F2"));
        }
        return string.Join(", ", parts);
    }
}
