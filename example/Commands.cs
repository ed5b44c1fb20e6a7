using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util.Singleton;
using Util.Sounds;

namespace Example
{
    /// <summary>
    /// The player's hands and eyes: reads one command a line, gives the device's input to the next frames and prints what
    /// the screen shows.
    /// </summary>
    public class Commands
    {
        public const string Help = @"frames N          run N frames (default 1)
wait S            run S seconds of frames
tap NAME          tap the button or toggle NAME on screen
slide NAME V      move the slider NAME to the value V
hold NAME [S]     hold the button NAME down for S seconds (default 0.1)
press X Y         touch the screen at X Y and hold (also the mouse button)
drag X Y          move the held touch to X Y
release           lift the touch
key NAME          press a key (Escape is Android's back)
gyro X Y Z        hold the phone at these angles (degrees)
controller on|off switch the VR controller on or off (connect it with 'tap ControllerState')
aim NAME          point the VR controller at the object NAME
trigger [down|up] click the controller's trigger (or only press or release it)
app               press the controller's app button
home [S]          hold the controller's home button for S seconds (default 0.1)
joystick DIR      hold the joystick: Neutral, Up, Down, Left, Right, UpLeft, ...
battery N         set the controller's battery level
permission allow|deny   answer the system's permission dialog
language NAME     set the system language (Japanese, English, Chinese, ...)
scene             the active scene and the loaded ones
texts             the texts on screen
buttons           the buttons on screen
show NAME         the state of the object NAME
save              the saved values
sound             the BGM playing and the sound effects played
quit              leave";

        readonly TextWriter output;
        int scene;
        int errors, urls, recentered;

        public Commands(TextWriter output) { this.output = output; }

        /// <summary>Starts the game at its first scene and reads commands until quit, the game quits or the input ends.</summary>
        public void Run(TextReader input)
        {
            Scenes.Boot();
            Host.Frame();
            Report();
            output.WriteLine("Type 'help' for the commands.");
            string line;
            while (!Application.IsQuitRequested && (line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words[0] == "quit") break;
                try
                {
                    Do(words[0], words.Skip(1).ToArray());
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
                {
                    output.WriteLine("? " + e.Message + " (type 'help')");
                }
                Report();
            }
            // Unity writes the settings to the device when the program ends.
            PlayerPrefs.Save();
            if (Application.IsQuitRequested) output.WriteLine("The game quit.");
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        void Do(string command, string[] a)
        {
            switch (command)
            {
                case "help": output.WriteLine(Help); break;
                case "frames": Host.Frames(a.Length > 0 ? int.Parse(a[0]) : 1); break;
                case "wait": Host.Seconds(F(a[0])); break;
                case "tap": Tap(a[0]); break;
                case "slide":
                    (Named(a[0]).GetComponent<Slider>() ?? throw new ArgumentException(a[0] + " is not a slider")).value = F(a[1]);
                    Host.Frame();
                    break;
                case "hold":
                    var press = Named(a[0]).GetComponent<Press>() ?? throw new ArgumentException(a[0] + " does nothing while held");
                    press.Down.Invoke();
                    Host.Seconds(a.Length > 1 ? F(a[1]) : 0.1f);
                    press.Up.Invoke();
                    Host.Frame();
                    break;
                case "press": Pointer(true, new Vector3(F(a[0]), F(a[1])), TouchPhase.Began); break;
                case "drag": Pointer(true, new Vector3(F(a[0]), F(a[1])), TouchPhase.Moved); break;
                case "release": Pointer(false, Input.mousePosition, TouchPhase.Ended); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(a[0], true)); Host.Frame(); break;
                case "gyro": Input.gyro.attitude = Quaternion.Euler(F(a[0]), F(a[1]), F(a[2])); Host.Frame(); break;
                case "controller":
                    if (a[0] == "on") VvrController.Present = true;
                    else VvrController.Lose();
                    Host.Frame();
                    break;
                case "aim": Aim(a[0]); break;
                case "trigger":
                    if (a.Length == 0 || a[0] == "down") Button(VvrButton.Trigger, true);
                    if (a.Length == 0 || a[0] == "up") Button(VvrButton.Trigger, false);
                    break;
                case "app": Button(VvrButton.App, true); Button(VvrButton.App, false); break;
                case "home":
                    VvrController.SetButton(VvrButton.Home, true);
                    Host.Seconds(a.Length > 0 ? F(a[0]) : 0.1f);
                    Button(VvrButton.Home, false);
                    break;
                case "joystick": VvrController.Joystick = Enum.Parse<VvrJoystickAction>(a[0], true); Host.Frame(); break;
                case "battery": VvrController.Battery = F(a[0]); Host.Frame(); break;
                case "permission": Permission(a[0] == "allow"); break;
                case "language": Application.systemLanguage = Enum.Parse<SystemLanguage>(a[0], true); break;
                case "scene":
                    output.WriteLine("scene " + SceneManager.GetActiveScene().name + " (loaded: "
                        + string.Join(", ", Host.Objects.Select(o => o.scene.name).Where(n => n != null).Distinct()) + ")");
                    break;
                case "texts": Texts(); break;
                case "buttons":
                    output.WriteLine("buttons: " + string.Join(", ", Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>())
                        .Where(b => b != null).Select(b => b.interactable ? b.name : b.name + " (off)")));
                    break;
                case "show": Show(Named(a[0], true)); break;
                case "save": Save(); break;
                case "sound":
                    var sound = SingletonMonoBehaviour<SoundManager>.Instance;
                    output.WriteLine("BGM " + (sound.PlayingBGM?.ToString() ?? "none") + (sound.IsPauseBGM ? " (paused)" : "") + " at " + sound.BGMVolume
                        + ", SE at " + sound.SEVolume + "; played: " + string.Join(", ", sound.PlayedSEs.Select(s => s.se)));
                    break;
                default: throw new ArgumentException("unknown command " + command);
            }
        }

        /// <summary>The object named <paramref name="name"/> on screen; with <paramref name="hidden"/>, else a hidden one of that name.</summary>
        static GameObject Named(string name, bool hidden = false) =>
            Host.Objects.Where(o => o.name == name && (hidden || o.activeInHierarchy)).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
            ?? throw new ArgumentException("nothing named " + name + (hidden ? "" : " on screen"));

        /// <summary>A tap on a button, as the event system hands it to the button.</summary>
        void Tap(string name)
        {
            var go = Named(name);
            var toggle = go.GetComponent<Toggle>();
            var button = go.GetComponent<Button>();
            if (toggle == null && button == null) throw new ArgumentException(name + " is not a button");
            if (!(toggle ?? (Selectable)button).interactable) output.WriteLine(name + " does not respond");
            else if (toggle != null) toggle.isOn = !toggle.isOn;
            else
            {
                // A button that acts while held gets the press and the release around the click, as a short hold.
                var press = go.GetComponent<Press>();
                press?.Down.Invoke();
                press?.Up.Invoke();
                button.onClick.Invoke();
            }
            Host.Frame();
        }

        static void Pointer(bool down, Vector3 at, TouchPhase phase)
        {
            Input.SetMouse(down, at);
            Input.SetTouches(new Touch { fingerId = 0, position = at, phase = phase });
            Host.Frame();
        }

        static void Button(VvrButton button, bool pressed)
        {
            VvrController.SetButton(button, pressed);
            Host.Frame();
        }

        /// <summary>Turns the controller so that the ray from the camera along its forward axis meets the object.</summary>
        static void Aim(string name)
        {
            var from = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
            VvrController.Rotation = Quaternion.LookRotation(Named(name).transform.position - from, Vector3.up);
            Host.Frame();
        }

        static void Permission(bool allow)
        {
            if (RuntimePermissionHelper.Requested.Count == 0) throw new InvalidOperationException("no permission is asked for");
            if (allow) RuntimePermissionHelper.Granted.UnionWith(RuntimePermissionHelper.Requested);
            RuntimePermissionHelper.Requested.Clear();
            Host.Broadcast("OnApplicationPause", false);
            Host.Frame();
        }

        void Texts()
        {
            foreach (var o in Host.Objects.Where(o => o.activeInHierarchy))
            {
                var text = o.GetComponent<Text>();
                var mesh = o.GetComponent<TMPro.TextMeshProUGUI>();
                var shown = text != null && text.enabled ? text.text : mesh != null && mesh.enabled ? mesh.text : "";
                if (shown != "") output.WriteLine("  " + o.name + ": " + shown.Replace("\n", " / "));
            }
        }

        void Show(GameObject go)
        {
            var turned = go.transform.rotation == Quaternion.identity ? "" : ", facing " + go.transform.eulerAngles;
            output.WriteLine(go.name + (go.activeInHierarchy ? " shown" : " hidden") + " at " + go.transform.position + turned);
            foreach (var c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text t: output.WriteLine("  text: " + t.text.Replace("\n", " / ")); break;
                    case Image i: output.WriteLine("  image: color " + i.color + ", fill " + i.fillAmount + (i.enabled ? "" : ", off")); break;
                    case Button b: output.WriteLine("  button" + (b.interactable ? "" : ", not interactable")); break;
                    case Toggle t: output.WriteLine("  toggle " + (t.isOn ? "on" : "off")); break;
                    case Slider s: output.WriteLine("  slider " + s.value); break;
                    case LineRenderer l: output.WriteLine("  line " + l.GetPosition(0) + " to " + l.GetPosition(l.positionCount - 1) + ", color " + l.startColor); break;
                    case Canvas canvas: output.WriteLine("  canvas " + canvas.renderMode); break;
                    case Renderer r: output.WriteLine("  materials " + string.Join(", ", r.materials.Select(m => m.name + " " + m.color))); break;
                    case Transform _: break;
                    default: output.WriteLine("  " + c.GetType().Name); break;
                }
            }
        }

        void Save()
        {
            var data = SingletonMonoBehaviour<AppData>.Instance.SaveData;
            foreach (var p in data.GetType().GetProperties().Where(p => p.CanRead))
            {
                var v = p.GetValue(data);
                output.WriteLine("  " + p.Name + ": " + (v is System.Collections.IEnumerable e && !(v is string) ? Join(e) : v));
            }
        }

        static string Join(System.Collections.IEnumerable e) =>
            string.Join(",", e.Cast<object>().Select(x => x is System.Collections.IEnumerable inner && !(x is string) ? "(" + Join(inner) + ")" : x.ToString()));

        /// <summary>What happened since the last command: a new scene, an address opened, a dialog, errors.</summary>
        void Report()
        {
            var now = SceneManager.GetActiveScene();
            if (now.handle != scene)
            {
                scene = now.handle;
                output.WriteLine("[scene " + now.name + "]");
                Texts();
            }
            for (; urls < Application.OpenedURLs.Count; urls++) output.WriteLine("[opened " + Application.OpenedURLs[urls] + "]");
            for (; recentered < UnityEngine.XR.InputTracking.Recentered; recentered++) output.WriteLine("[the view is recentered]");
            if (RuntimePermissionHelper.Requested.Count > 0)
            {
                output.WriteLine("[the system asks to allow " + string.Join(", ", RuntimePermissionHelper.Requested) + ": permission allow|deny]");
            }
            for (; errors < Host.Errors.Count; errors++) output.WriteLine("[error " + Host.Errors[errors].GetType().Name + ": " + Host.Errors[errors].Message + "]");
        }
    }
}
