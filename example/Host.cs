// The host's typed commands: look at the scene, tap buttons and blocks, let time pass, press keys,
// pause and quit.
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
    // Runs one command; false once the game has quit.
    public static bool Run(string line) {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and keeps the loop in Program going.
        if (words.Length == 0) return true;
        switch (words[0].ToLowerInvariant()) {
            case "look": Look(); break;
            case "tap": Tap(string.Join(" ", words.Skip(1))); break;
            // If a guard fails, as with "block 2" or "block a b", no other label matches, so the
            // default case prints the help text.
            case "block" when words.Length > 2 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y): Block(x, y); break;
            // The invariant culture makes "0.5" parse the same on every machine; "0,5" fails the
            // guard and prints the help.
            case "wait" when words.Length > 1 && float.TryParse(words[1], System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float seconds): Wait(seconds); break;
            // The name is matched without regard to case, so "key f1" gives KeyCode.F1;
            // Enum.TryParse also accepts a number.
            case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key):
                Engine.PressKey(key);
                Engine.Frame();
                break;
            // The game goes to the background and comes back.
            case "pause":
                // Both calls go out in the same frame with no Engine.Frame between them, so
                // handlers see the pause and the resume back to back.
                Engine.SendToAll("OnApplicationPause", true);
                Engine.SendToAll("OnApplicationPause", false);
                break;
            case "quit":
                Engine.Quit();
                // Returning false is what stops Program's read loop.
                return false;
            default: Console.WriteLine("Commands: look, tap NAME, block X Y, wait S, key F1, pause, quit"); break;
        }
        return true;
    }

    public static void Wait(float seconds) {
        // The number of frames is seconds times FramesPerSecond, rounded: at 30 frames per second,
        // 0.6 gives 18 frames. Anything under half a frame rounds to 0, and then no frame runs.
        for (int i = 0, frames = (int)Math.Round(seconds * Engine.FramesPerSecond); i < frames; i++) Engine.Frame();
    }

    static bool Shown(Transform t) {
        // Walks from t up to the root. A zero x or y scale anywhere on that path counts as hidden,
        // even for an active object; z scale and alpha are not checked.
        for (; t != null; t = t.parent) {
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
        }
        return true;
    }

    static bool OnScreen(Transform t) {
        // Any object whose world x or y is 1000 or more away from the origin counts as off screen.
        return Math.Abs(t.position.x) < 1000 && Math.Abs(t.position.y) < 1000;
    }

    // Level buttons, match icons and blocks are shown by a line of their own.
    static bool InTile(Transform t) {
        // Only the direct parent is checked, so deeper descendants of a tile are still listed on
        // their own lines.
        return t.parent != null && (t.parent.GetComponent<LevelButtonController>() != null
            || t.parent.GetComponent<MatchThingIcon>() != null || t.parent.GetComponent<CollapseNode>() != null);
    }

    // A block's id, its step label (the debugger's block steps) and * when selected.
    static string BlockLabel(CollapseNode node) {
        // GetComponentsInChildren also searches the node itself, so the node's own Text would come
        // first. For example, id 3 with step text 2 while selected prints "3/2*".
        Text step = node.GetComponentsInChildren<Text>().FirstOrDefault();
        return node.id + (step == null ? string.Empty : "/" + step.text) + (node.isSelected ? "*" : string.Empty);
    }

    // A button or toggle can be tapped while it is active, shown and on the screen.
    static bool Tappable(Behaviour b) {
        return b.gameObject.activeInHierarchy && b.enabled && Shown(b.transform) && OnScreen(b.transform);
    }

    // The popups' full-screen blockers: a shown one stops the taps on all that is drawn beneath it.
    static readonly string[] Blockers = { "PlayBlackBackground", "ClickBlocker", "TutorialBlackBG", "LevelUpBlackBG" };

    // The objects that a tap can reach: those drawn (depth first, the debugger's panel last) above the top
    // shown blocker.
    static List<GameObject> Reachable() {
        // OrderBy is stable and false sorts before true, so root objects keep their scene order
        // and the debugger's roots move to the end. Each root is then flattened depth first
        // through its Transforms.
        List<GameObject> drawn = Engine.SceneObjects().Where(go => go.transform.parent == null)
            .OrderBy(go => go.GetComponent<KCDebugger>() != null)
            .SelectMany(go => go.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToList();
        // FindLastIndex gives -1 when no blocker is shown, so Skip(0) keeps everything. For [A,
        // ClickBlocker (shown), B, C] it gives 1, and Skip(2) leaves [B, C]. The blocker is judged
        // by Shown only, not by whether it is active.
        return drawn.Skip(drawn.FindLastIndex(go => Blockers.Contains(go.name) && Shown(go.transform)) + 1).ToList();
    }

    static List<Behaviour> Tappables() {
        // Each object offers its Button and its Toggle, either of which may be null. Objects
        // carrying a CollapseNode are left out, so blocks can be reached only by coordinates
        // through Block.
        return Reachable().SelectMany(go => new Behaviour[] { go.GetComponent<Button>(), go.GetComponent<Toggle>() })
            .Where(b => b != null && b.GetComponent<CollapseNode>() == null && Tappable(b)).ToList();
    }

    static void Tap(string name) {
        // The first match in drawn order wins, so when two objects share a name, the one drawn
        // lower is tapped.
        Behaviour target = Tappables().FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));
        if (target == null) {
            Console.WriteLine("Nothing to tap named " + name);
            return;
        }
        // The action is posted so that it runs inside the engine's frame. A Toggle is flipped by
        // assigning isOn; a Button has its onClick listeners invoked directly, without pointer
        // events.
        if (target is Toggle toggle) Engine.Post(() => toggle.isOn = !toggle.isOn);
        else Engine.Post(((Button)target).onClick.Invoke);
        Engine.Frame();
    }

    static void Block(int x, int y) {
        CollapseCore core = UnityEngine.Object.FindObjectOfType<CollapseCore>();
        // The checks run in this order so that no index goes out of range. x picks a column and y
        // a slot in that column, counted from the bottom. The slot must hold a block, and the
        // block must not lie under a shown blocker.
        if (core == null || x < 0 || x >= core.collapseNodes.Count || y < 0 || y >= core.collapseNodes[x].Count
            || core.collapseNodes[x][y] == null || !Reachable().Contains(core.collapseNodes[x][y].gameObject)) {
            Console.WriteLine("No block to tap at " + x + " " + y);
            return;
        }
        Engine.Post(core.collapseNodes[x][y].GetComponent<Button>().onClick.Invoke);
        Engine.Frame();
    }

    static void Look() {
        Console.WriteLine("scene: " + Engine.CurrentScene);
        // This list also feeds the level buttons and icons below, which are not filtered by
        // OnScreen or InTile.
        List<GameObject> shown = Engine.SceneObjects().Where(go => go.activeInHierarchy && Shown(go.transform)).ToList();
        foreach (GameObject go in shown.Where(go => OnScreen(go.transform) && !InTile(go.transform))) {
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            // Text is printed only when it is enabled, non-empty and not fully transparent.
            // Otherwise an image with a sprite is printed, unless it carries a Button, since
            // buttons appear in the tap line instead.
            if (text != null && text.enabled && text.text != string.Empty && text.color.a > 0) {
                // A colour suffix is added unless all three channels are 1: (1, 1, 1) prints none,
                // while (1, 0.9, 0.2) gets "(yellow)".
                string colour = text.color.r + text.color.g + text.color.b < 3 ? " (" + ColourName(text.color) + ")" : string.Empty;
                Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " ") + colour);
            } else if (image != null && image.sprite != null && image.GetComponent<Button>() == null) {
                Console.WriteLine("  " + go.name + ": [" + image.sprite.name + "]");
            }
            // The blocks' own particles carry Sparkles, which the blocks colour; the others get a line.
            if (go.GetComponent<ParticleSystem>() != null && go.name != "Sparkles" && go.transform.FindChild("Sparkles") == null) {
                Console.WriteLine("  " + go.name + ": particles playing");
            }
            StarFillController fill = go.GetComponent<StarFillController>();
            // A fillPercentage of 0.456 prints "46% full".
            if (fill != null) Console.WriteLine("  " + go.name + ": " + Math.Round(fill.fillPercentage * 100) + "% full");
            TimerDisplayController clock = go.GetComponent<TimerDisplayController>();
            if (clock != null) Console.WriteLine("  clock hand: " + Math.Round(clock.clockHandle.localRotation.eulerAngles.z) + "°");
            PlayerLevelStarsController slots = go.GetComponent<PlayerLevelStarsController>();
            if (slots != null) {
                Console.WriteLine("  player-level slots: " + slots.PlayerLevelStars.Count(t => t.gameObject.activeSelf) + "/" + slots.PlayerLevelStars.Length);
            }
        }
        List<int> locked = new List<int>();
        foreach (LevelButtonController level in shown.Select(go => go.GetComponent<LevelButtonController>()).Where(l => l != null)) {
            string state = level.IsLevelFinished ? "finished, " + level.Stars + " stars"
                : level.particle.activeSelf ? "open, sparkling" : level.GetComponent<Image>().enabled ? "open" : null;
            if (state == null) locked.Add(level.level);
            else Console.WriteLine("  level " + level.level + ": " + state);
        }
        // Locked levels are summed up as one span, so locked levels 4, 5 and 9 print "levels 4-9:
        // locked".
        if (locked.Count > 0) Console.WriteLine("  levels " + locked.Min() + "-" + locked.Max() + ": locked");
        foreach (MatchThingIcon icon in shown.Select(go => go.GetComponent<MatchThingIcon>()).Where(i => i != null)) {
            Console.WriteLine("  " + icon.name + ": text " + icon.text.text + ", " + ColourName(icon.GetComponent<Image>().color) + ", id " + icon.id
                + " step " + icon.step + (icon.isHighlighted ? ", highlighted" : string.Empty));
        }
        CollapseCore core = UnityEngine.Object.FindObjectOfType<CollapseCore>();
        if (core != null && core.collapseNodes != null) {
            Console.WriteLine("board (columns bottom-up, * selected):");
            for (int x = 0; x < core.collapseNodes.Count; x++) {
                // Null slots are skipped, so blocks above a gap shift left in the printed row.
                Console.WriteLine("  " + x + ": " + string.Join(" ", core.collapseNodes[x].Where(n => n != null).Select(BlockLabel)));
            }
        }
        Console.WriteLine("tap: " + string.Join(", ", Tappables().Select(b => b is Toggle t ? b.name + (t.isOn ? " [on]" : " [off]") : b.name)));
        // Any group that is muted is listed, and "playlist" is added when the playlist is muted.
        List<string> muted = MasterAudio.Groups.Where(g => g.isMuted).Select(g => g.name).ToList();
        if (MasterAudio.PlaylistMuted) muted.Add("playlist");
        if (muted.Count > 0) Console.WriteLine("muted: " + string.Join(", ", muted));
        if (MasterAudio.PlaylistStopped) Console.WriteLine("music: stopped");
    }

    // The colour's name by its hue: white, grey or black when it has little.
    static string ColourName(Color c) {
        // max is the brightest channel and range is max minus the dimmest channel.
        float max = Math.Max(c.r, Math.Max(c.g, c.b)), range = max - Math.Min(c.r, Math.Min(c.g, c.b));
        // Colours with little spread are named by brightness alone.
        if (range < 0.2f) return max > 0.8f ? "white" : max < 0.2f ? "black" : "grey";
        // Hue is worked out per sector from whichever channel is largest: (1, 0.5, 0) has max r
        // and range 1, so 60 * 0.5 gives 30, which is "yellow".
        float hue = 60 * (max == c.r ? (c.g - c.b) / range : max == c.g ? 2 + (c.b - c.r) / range : 4 + (c.r - c.g) / range);
        // The red sector goes negative when b is above g: (1, 0, 0.5) gives -30, which wraps to
        // 330 and so counts as "red".
        hue = (hue + 360) % 360;
        return hue < 20 ? "red" : hue < 70 ? "yellow" : hue < 160 ? "green" : hue < 250 ? "blue" : hue < 330 ? "purple" : "red";
    }
}
