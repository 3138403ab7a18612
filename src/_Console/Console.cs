/*
 * In-game command console. Console splits input on '|', records each part in the log and the
 * history, and passes it to the game's static action handler. ConsoleGUI draws the console with
 * immediate-mode GUI, toggles it with a key, sends on Return and recalls past commands with the Up
 * arrow. ConsoleGUI creates its own Console in Awake; the Console property can replace it but
 * ignores null. If a part throws, the remaining parts of that message are skipped, and one error
 * line naming the whole message is logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace _Console
{
    public class Console
    {
        private List<string> logs = new List<string>();
        private List<string> commands = new List<string>();

        public string Log
        {
            get
            {
                if (logs.Count < 1) return "";
                // Joins entries with newlines, e.g. ["a","b"] gives "a\nb"; the empty case is
                // handled first because Aggregate without a seed throws on an empty sequence.
                return logs.Aggregate((a, b) => a + "\n" + b);
            }
        }

        /// <summary>
        /// Exposes the live list that the input history reads from: the commands sent, without the
        /// errors written to the log.
        /// </summary>
        public List<string> Commands => commands;

        public void Send(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            try
            {
                // Empty pieces are dropped, e.g. "a||b|" runs "a" then "b"; pieces made only of
                // spaces are kept.
                string[] splittedMessages = message
                    .Split(new[] {"|"}, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string currentMessage in splittedMessages)
                {
                    if (string.IsNullOrEmpty(currentMessage)) continue;
                    logs.Add(currentMessage);
                    commands.Add(currentMessage);
                    // The part is logged and stored before it runs, so a command that throws still
                    // shows in the log and the history.
                    TemporaryStaticGameActions.Do(currentMessage);
                }
            }
            catch (System.Exception e)
            {
                logs.Add($"Command {message} threw an exception\n{e.Message}");
            }
        }
    }

    public class ConsoleGUI : MonoBehaviour
    {
        [SerializeField] private bool dontDestroyOnLoad;
        [SerializeField] private KeyCode openConsoleKey = KeyCode.BackQuote;
        
        private bool showConsole;
        private bool setFocus;
        /// <summary>
        /// The input field takes the bottom 30 pixels and the log fills the rest, e.g. 1050 of a
        /// 1080-pixel-high screen.
        /// </summary>
        private float inputFieldHeight = 30;
        
        /// <summary>
        /// Debounces the toggle key: held keys repeat KeyDown, so only the first KeyDown after a
        /// KeyUp flips visibility.
        /// </summary>
        private bool openConsoleDown;

        private string input = "";
        private GUIStyle style;

        private Console console;
        
        /// <summary>
        /// How many steps back the next Up press goes, where 0 means the newest command.
        /// </summary>
        private int lastCommandIndex;
        private bool moveCursorToTheEnd = false;

        public Console Console
        {
            get => console;
            set
            {
                // Null is ignored, so once Awake has run the GUI always has a console to draw and
                // send to.
                if (value != null) console = value;
            }
        }

        private Rect logRect =>
            new Rect(0, 0, Screen.width, Screen.height - inputFieldHeight);

        private Rect inputFieldRect =>
            new Rect(0, Screen.height - inputFieldHeight, Screen.width, inputFieldHeight);

        private void Awake()
        {
            console = new Console();
            if (dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
        }

        private void OnGUI()
        {
            Event e = Event.current;

            if (e.isKey)
            {
                if (e.keyCode == openConsoleKey)
                {
                    if (e.type == EventType.KeyDown)
                    {
                        if (!openConsoleDown)
                        {
                            showConsole = !showConsole;
                            setFocus = showConsole;
                        }

                        openConsoleDown = true;
                    }
                    else if (e.type == EventType.KeyUp)
                    {
                        openConsoleDown = false;
                    }
                }
                else if (e.keyCode == KeyCode.Return)
                {
                    // Return sends only while the console is shown; typed text left in it waits.
                    if (e.type == EventType.KeyDown && showConsole)
                    {
                        SendInput();
                        // also resets cycle
                        lastCommandIndex = 0;
                    }
                }
                // cycle through old messages
                else if (e.keyCode == KeyCode.UpArrow && e.type == EventType.KeyDown && showConsole)
                {
                    if (console.Commands.Count > 0)
                    {
                        // minusing and then accesing index not to go from the beginning after first press
                        int index = lastCommandIndex >= console.Commands.Count ? 0 : lastCommandIndex;
                        // With history [a,b,c], presses give c, b, a; then index 3 equals Count,
                        // wraps to 0 and gives c again.
                        input = console.Commands[console.Commands.Count - index - 1];
                        lastCommandIndex = index + 1;
                        moveCursorToTheEnd = true;
                    }
                }
            }

            // Key handling above runs even while hidden, so the toggle key still works; nothing is
            // drawn while hidden.
            if (!showConsole) return;

            GUI.Label(logRect, console.Log, GetStyle());
            GUI.SetNextControlName("ConsoleInputField");
            input = GUI.TextField(inputFieldRect, input, GetStyle());
            
            // Runs after the TextField call that shows the recalled command, moving the caret of
            // the focused control to the end of the text.
            if (moveCursorToTheEnd)
            {
                moveCursorToTheEnd = false;
                var editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
                editor.MoveTextEnd();
            }

            // Focus is requested after the field is named and drawn, and only once per opening.
            if (setFocus)
            {
                GUI.FocusControl("ConsoleInputField");
                setFocus = false;
            }
        }

        private void SendInput()
        {
            // Empty input is dropped; otherwise the field is cleared and its whole text, which may
            // hold several '|'-separated commands, is sent.
            if (string.IsNullOrEmpty(input)) return;
            string sendMessage = input;
            input = "";
            console.Send(sendMessage);
        }

        private GUIStyle GetStyle()
        {
            // Built lazily inside OnGUI, because GUI.skin is only available there; LowerLeft
            // alignment keeps the newest log lines at the bottom, next to the input field.
            return style ?? (style = new GUIStyle(GUI.skin.textArea)
            {
                fontSize = 18, alignment = TextAnchor.LowerLeft, richText = true, wordWrap = true
            });
        }
    }
}
