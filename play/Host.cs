// The text host: it does Unity's part for the game. It boots the engine stand-in, runs frames, turns typed commands
// into the mouse, the back key, clicks and drags, and prints what is on screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Drives the engine stand-in from typed commands; the console program and the tests both use it.
    /// </summary>
    public class Host
    {
        private const float FrameTime = 1f / 30f;
        private static readonly Vector3 ScreenCentre = new Vector3(540f, 960f, 0f);

        public bool SceneLoaded { get; private set; }

        public Host()
        {
            Engine.Reset();
            SceneLoaded = Engine.Boot();
            // The first screen settles as it would while the player looks at it.
            Wait(1f);
        }

        /// <summary>Runs one command line and answers with the screen, or with what went wrong.</summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Screen();
            }
            switch (words[0])
            {
                case "screen":
                    break;
                case "tap":
                    // The name is the rest of the line, as object names may hold spaces.
                    string name = string.Join(" ", words, 1, words.Length - 1);
                    if (!Tap(name))
                    {
                        return "nothing to tap called " + name + "\n" + Screen();
                    }
                    break;
                case "swipe":
                    if (words.Length < 2 || !Swipe(words[1]))
                    {
                        return "swipe left|right|up|down\n" + Screen();
                    }
                    break;
                case "drag":
                    float dx, dy;
                    if (words.Length < 4 || !TryNumber(words[words.Length - 2], out dx) || !TryNumber(words[words.Length - 1], out dy))
                    {
                        return "drag NAME DX DY\n" + Screen();
                    }
                    string dragged = string.Join(" ", words, 1, words.Length - 3);
                    if (!Drag(dragged, dx, dy))
                    {
                        return "nothing to drag called " + dragged + "\n" + Screen();
                    }
                    break;
                case "wait":
                    float seconds;
                    if (words.Length < 2 || !TryNumber(words[1], out seconds))
                    {
                        return "wait SECONDS\n" + Screen();
                    }
                    Wait(seconds);
                    break;
                case "back":
                    Back();
                    break;
                default:
                    return "commands: screen, tap NAME, swipe left|right|up|down, drag NAME DX DY, wait SECONDS, back, quit\n" + Screen();
            }
            return Screen();
        }

        public void Frame()
        {
            Engine.Frame();
        }

        public void Wait(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public void Back()
        {
            Input.SetKey(KeyCode.Escape, true);
            Frame();
            Input.SetKey(KeyCode.Escape, false);
            Frame();
        }

        /// <summary>A press, a move over several frames and a release, as a finger would swipe.</summary>
        public bool Swipe(string direction)
        {
            Vector3 step;
            switch (direction)
            {
                case "left": step = new Vector3(-40f, 0f, 0f); break;
                case "right": step = new Vector3(40f, 0f, 0f); break;
                case "up": step = new Vector3(0f, 40f, 0f); break;
                case "down": step = new Vector3(0f, -40f, 0f); break;
                default: return false;
            }
            Vector3 position = ScreenCentre;
            Input.SetMousePosition(position);
            Input.SetMouseButton(0, true);
            Frame();
            for (int i = 0; i < 6; i++)
            {
                position += step;
                Input.SetMousePosition(position);
                Frame();
            }
            Input.SetMouseButton(0, false);
            Frame();
            return true;
        }

        /// <summary>
        /// Clicks the object's button (or click handler), skipping the Buttons that the screen does not list; an object
        /// without a click handler gets a press and release, as a finger tapping it would give.
        /// </summary>
        public bool Tap(string name)
        {
            GameObject target = FindActive(name, Clickable);
            if (target != null)
            {
                var data = new PointerEventData(EventSystem.current) { position = ScreenCentre };
                foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
                {
                    handler.OnPointerClick(data);
                }
            }
            else if (FindActive(name, go => go.GetComponents<IPointerClickHandler>().Length == 0) != null)
            {
                Input.SetMousePosition(ScreenCentre);
                Input.SetMouseButton(0, true);
                Frame();
                Input.SetMouseButton(0, false);
            }
            else
            {
                return false;
            }
            Frame();
            return true;
        }

        /// <summary>A click handler, unless it is a Button that is disabled or not interactable (as Screen shows).</summary>
        private static bool Clickable(GameObject go)
        {
            Button button = go.GetComponent<Button>();
            return go.GetComponents<IPointerClickHandler>().Length > 0 && (button == null || (button.enabled && button.interactable));
        }

        public bool Drag(string name, float dx, float dy)
        {
            GameObject target = FindActive(name, go => go.GetComponents<IDragHandler>().Length > 0
                || go.GetComponents<IBeginDragHandler>().Length > 0);
            if (target == null)
            {
                return false;
            }
            const int steps = 5;
            var data = new PointerEventData(EventSystem.current) { position = ScreenCentre, pressPosition = ScreenCentre };
            foreach (IBeginDragHandler handler in target.GetComponents<IBeginDragHandler>())
            {
                handler.OnBeginDrag(data);
            }
            Vector2 delta = new Vector2(dx / steps, dy / steps);
            for (int i = 0; i < steps; i++)
            {
                data.delta = delta;
                data.position += delta;
                foreach (IDragHandler handler in target.GetComponents<IDragHandler>())
                {
                    handler.OnDrag(data);
                }
                Frame();
            }
            foreach (IEndDragHandler handler in target.GetComponents<IEndDragHandler>())
            {
                handler.OnEndDrag(data);
            }
            Frame();
            return true;
        }

        /// <summary>The scene's name, then each active Text as `name: text` and each interactable Button as `[name]`.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            text.Append("== ").Append(SceneLoaded ? SceneManager.GetActiveScene().name : "no scene registered").Append('\n');
            foreach (GameObject root in Engine.RootObjects)
            {
                if (root != null && root.activeInHierarchy)
                {
                    Print(root.transform, text);
                }
            }
            return text.ToString();
        }

        private static void Print(Transform node, StringBuilder text)
        {
            Text label = node.GetComponent<Text>();
            if (label != null && label.enabled)
            {
                text.Append(node.name).Append(": ").Append(label.text.Replace('\n', ' ')).Append('\n');
            }
            Button button = node.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable)
            {
                text.Append('[').Append(node.name).Append("]\n");
            }
            foreach (Transform child in node)
            {
                if (child.gameObject.activeSelf)
                {
                    Print(child, text);
                }
            }
        }

        /// <summary>The first active object in hierarchy order called `name`, or whose path ends in it, that fits.</summary>
        private static GameObject FindActive(string name, Func<GameObject, bool> fits)
        {
            foreach (GameObject root in Engine.RootObjects.ToList())
            {
                if (root == null || !root.activeInHierarchy)
                {
                    continue;
                }
                GameObject found = FindActive(root.transform, root.name, name, fits);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindActive(Transform node, string path, string name, Func<GameObject, bool> fits)
        {
            if ((node.name == name || path.EndsWith("/" + name)) && fits(node.gameObject))
            {
                return node.gameObject;
            }
            foreach (Transform child in node)
            {
                if (child.gameObject.activeSelf)
                {
                    GameObject found = FindActive(child, path + "/" + child.name, name, fits);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private static bool TryNumber(string word, out float value)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
