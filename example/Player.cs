/*
 * Turns each text command into engine input and frames. Run acts on the first word, then advances
 * one FrameTime frame through Engine.Frame, while wait runs its own frames. Both click and Show
 * look only at objects active in the hierarchy and name them by their path from the root, so a
 * command can name an object as Show prints it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game from typed lines: wait S, click PATH [N], press X Y, move X Y, release, show.
/// Each input line runs one frame, as a touch or click arrives within a frame.
/// </summary>
public static class Player
{
    public const float FrameTime = 1f / 60f;

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: wait 0.5 gives 30 frames, wait 1 gives 60, and anything under
        // half a frame runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        // Walks up to the root, putting each parent's name in front: the life text built in Scene
        // gives Canvas/UIBattle/TopBox/LifeInfo/Text.
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    static IEnumerable<GameObject> Active()
    {
        return Engine.Objects.Where(go => go != null && go.activeInHierarchy).ToList();
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        { return; }
        // Invariant culture reads 0.5 the same under any locale; a missing or unparsable argument
        // throws out of Run.
        Func<int, float> num = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "wait":
                Wait(num(1));
                return;
            case "click":
                List<Button> buttons = Active().Select(go => go.GetComponent<Button>())
                    .Where(b => b != null && b.enabled && (PathOf(b.gameObject) == words[1] || PathOf(b.gameObject).EndsWith("/" + words[1]))).ToList();
                int n = words.Length > 2 ? int.Parse(words[2]) : 1;
                if (n > buttons.Count)
                {
                    Console.WriteLine("no button " + words[1]);
                    return;
                }
                // Calls the listeners directly, with no press or release through Input.
                buttons[n - 1].onClick.Invoke();
                break;
            case "press":
                Input.Press(new Vector2(num(1), num(2)));
                break;
            case "move":
                Input.Move(new Vector2(num(1), num(2)));
                break;
            case "release":
                Input.Release();
                break;
            case "show":
                Console.Write(Show());
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        // Only click, press, move and release reach this frame.
        Engine.Frame(FrameTime);
    }

    public static string Show()
    {
        string text = "panels: " + string.Join(" ", Active().Where(go => go.GetComponent<BaseView>() != null).Select(go => go.name)) + "\n";
        foreach (Text t in Active().Select(go => go.GetComponent<Text>()).Where(t => t != null && t.text != null))
        {
            text += "text " + PathOf(t.gameObject) + ": " + t.text + "\n";
        }
        IEnumerable<string> pieces = Active().Select(go => go.GetComponent<ChunkCollider>())
            .Where(c => c != null && c.transform.parent != null && c.transform.parent.name.StartsWith("Layer") && !c.isDestory)
            .Select(c => string.Format(CultureInfo.InvariantCulture, "{0}({1:0.##},{2:0.##})={3}", c.name, c.transform.position.x, c.transform.position.y, c.Score));
        text += "pieces: " + string.Join(" ", pieces) + "\n";
        List<RigdiBall> balls = GameController._instance.mapRoot.shootGun._WorldBallsPool;
        text += "balls in play: " + balls.Count + string.Concat(balls.Select(b => string.Format(CultureInfo.InvariantCulture, " ({0:0.##},{1:0.##})", b.transform.position.x, b.transform.position.y))) + "\n";
        // Levels print from 1, so currentLevel 0 shows as level 1.
        text += "lives: " + mGameData.currentLives + " level: " + (mGameData.currentLevel + 1) + " max level: " + (mGameData.MaxLevel + 1) + "\n";
        return text;
    }
}
