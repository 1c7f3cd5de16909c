/*
 * Drives the game from typed lines. The constructor clears static state, builds the scene between
 * Engine.BeginLoad and Engine.EndLoad with the string TimeServer.Start returns, and runs one
 * frame. Run then turns each command into engine input and frames. Commands that change the game
 * end with one Engine.Step, so their effect is processed before the next line is read. Find and
 * Press reach a control by a slash-separated path of object names from a root, which is the same
 * path Print writes out.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: loads the scene, runs frames in game time and carries out the
/// typed commands (see README). What happens is printed to the console.
/// </summary>
public class Player
{
    public Player(string saveFile)
    {
        // Engine and save-data state is cleared, and the save file named, before anything is
        // built, so nothing from an earlier Player in the same process carries over.
        Engine.Reset();
        Engine.PrefsFile = saveFile;
        UserDataManager.ClearCache();
        UserDataManager.ClearCallbacks();
        Engine.BeginLoad();
        Scene.Build(TimeServer.Start());
        Engine.EndLoad();
        Engine.Step();
    }

    /// <summary>Carries out one command; false once the program is to end.</summary>
    public bool Run(string line)
    {
        // At most two parts come back: the command word and the rest left whole, so "touch 10 20"
        // gives "touch" and "10 20".
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words.Length == 0 ? string.Empty : words[0])
        {
            case "":
                break;
            case "press":
                Press(argument);
                Engine.Step();
                break;
            case "touch":
                // X and Y must be separated by a single space, since a double space leaves an
                // empty piece that fails to parse; the invariant culture always reads "." as the
                // decimal point.
                float[] xy = argument.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Engine.Touch = new Vector2(xy[0], xy[1]);
                Engine.Step();
                break;
            case "release":
                Engine.Touch = null;
                Engine.Step();
                break;
            case "wait":
                // Seconds become a whole number of frames, rounded half to even: if FrameTime were
                // 0.1, "wait 0.25" gives 2.5 and so 2 frames.
                int frames = (int)Math.Round(double.Parse(argument, CultureInfo.InvariantCulture) / Engine.FrameTime);
                for (int i = 0; i < frames && !Engine.QuitRequested; i++)
                    Engine.Step();
                break;
            case "pause":
                // Pausing steps no frame, while resume steps one so the unpaused state is
                // processed at once.
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                Engine.Step();
                break;
            case "screen":
                Screen();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: press PATH, touch X Y, release, wait SECONDS, pause, resume, screen, quit");
                break;
        }
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Takes the first root whose name equals the first part, then one FindChild per later part, so
    /// "PopGamePanel/Board/Ball07" goes root, Board, Ball07; any missing part gives null.
    /// </summary>
    static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        Transform tm = Engine.Roots.Where(o => o.name == names[0]).Select(o => o.transform).FirstOrDefault();
        for (int i = 1; i < names.Length && tm != null; i++)
            tm = tm.FindChild(names[i]);
        return tm == null ? null : tm.gameObject;
    }

    /// <summary>Taps a button or flips a toggle, as on screen: only when active and interactable.</summary>
    static void Press(string path)
    {
        GameObject go = Find(path);
        Selectable control = go == null ? null : go.GetComponent<Selectable>();
        if (control == null || !go.activeInHierarchy)
        {
            Console.WriteLine("not on screen: " + path);
            return;
        }
        if (!control.interactable)
        {
            Console.WriteLine("can't be pressed now: " + path);
            return;
        }
        Button button = control as Button;
        Toggle toggle = control as Toggle;
        // A button invokes onClick; a toggle flips unless it is on in a group that forbids
        // switching all off, as a tap on screen would leave it on; other Selectables do nothing.
        if (button != null)
            button.onClick.Invoke();
        else if (toggle != null && !(toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff))
            toggle.isOn = !toggle.isOn;
    }

    /// <summary>The open panels and popups, then a line for each element on screen.</summary>
    static void Screen()
    {
        MonoBehaviour[] all = Engine.components.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToArray();
        Console.WriteLine("open: " + string.Join(", ", all
            .Where(b => b is BasePopup || b is BasePanel || b is StartPanel || b is PopGamePanel).Select(b => b.name)));
        foreach (GameObject root in Engine.Roots)
            Print(root.transform, root.name);
    }

    static void Print(Transform tm, string path)
    {
        GameObject go = tm.gameObject;
        // An inactive object hides its whole subtree, so no child of it is visited.
        if (!go.activeInHierarchy)
            return;
        foreach (Component c in go.components)
        {
            Text text = c as Text;
            Image image = c as Image;
            Slider slider = c as Slider;
            Toggle toggle = c as Toggle;
            Button button = c as Button;
            // Each component gives at most one line, by the first kind it matches; texts and
            // images count only when not fully transparent, and newlines become " / " to keep one
            // line per element. Only objects with a Collider2D, such as the board balls, get their
            // position.
            if (text != null && text.text.Length > 0 && text.color.a > 0f)
                Console.WriteLine("{0}: \"{1}\"", path, text.text.Replace("\n", " / "));
            else if (image != null && image.color.a > 0f)
                Console.WriteLine("{0}: image {1}{2}", path, image.overrideSprite == null ? "none" : image.overrideSprite.name,
                    go.GetComponent<Collider2D>() == null ? string.Empty : " at " + (Vector2)tm.position);
            else if (slider != null)
                Console.WriteLine("{0}: bar {1:0.##} of {2:0.##}", path, slider.value, slider.maxValue);
            else if (toggle != null)
                Console.WriteLine("{0}: toggle {1}{2}", path, toggle.isOn ? "on" : "off", toggle.interactable ? string.Empty : " (disabled)");
            else if (button != null)
                Console.WriteLine("{0}: button{1}", path, button.interactable ? string.Empty : " (disabled)");
        }
        foreach (Transform child in tm)
            Print(child, path + "/" + child.name);
    }
}
