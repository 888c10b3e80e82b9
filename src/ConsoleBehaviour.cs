/*
 * Draws the console with Unity's immediate-mode GUI and feeds typed commands to
 * Console.Commandline. While Console.isOpened is set, each OnGUI pass draws the log and the
 * command field, then handles the Up arrow and Return. The toggle key only opens the console;
 * closing it is left to the exit commands.
 */
using UnityEngine;

public class ConsoleBehaviour : MonoBehaviour
{
	public KeyCode toggleKey = KeyCode.Backslash;
	public string toggleButton = "Open Console";

	public bool showOutput = true;
	public bool showCommandline = true;
	public bool dontDestroyOnLoad = true;

	public Font customFont;
	public int fontSize = 10;
	public Color fontColor = Color.white;
	public Texture buttonIcon;
	public Texture2D customBackground;

	private GUIStyle consoleSkin;
	private GUIStyle logSkin;
	private GUIStyle cmdlineSkin;
	private GUIStyle buttonSkin;

	private bool cmdLineShouldInterprete = false;

	private void Awake()
	{
		if (dontDestroyOnLoad)
			DontDestroyOnLoad(gameObject);
	}

	private void OnGUI()
	{
		GUI();
		// Checked after drawing, so a key that opens the console shows it from the next GUI pass,
		// and the key is ignored while the console is open.
		if (!Console.isOpened && Event.current.isKey && Event.current.type == EventType.keyUp && Event.current.keyCode == toggleKey)
		{
			Event.current.Use();
			Toggle();
		}
	}

	public bool Toggle()
	{
		Console.isOpened = !Console.isOpened;
		return Console.isOpened;
	}

	private void GUI()
	{
		if (!Console.isOpened)
			return;
		// Each style is built once, on the first pass with the console open, and keeps the screen
		// width and font settings of that moment.
		if (consoleSkin == null)
		{
			consoleSkin = new GUIStyle();
			consoleSkin.normal.background = customBackground;
			consoleSkin.fixedWidth = Screen.width;
		}
		if (logSkin == null)
		{
			logSkin = new GUIStyle();
			logSkin.font = customFont;
			logSkin.fontSize = fontSize;
			logSkin.normal.textColor = fontColor;
			logSkin.fixedWidth = Screen.width;
		}
		if (cmdlineSkin == null)
		{
			cmdlineSkin = new GUIStyle();
			cmdlineSkin.fixedHeight = 24;
			cmdlineSkin.alignment = TextAnchor.MiddleLeft;
			cmdlineSkin.font = customFont;
			cmdlineSkin.fontSize = fontSize;
			cmdlineSkin.normal.textColor = Color.yellow;
		}
		if (buttonSkin == null)
		{
			buttonSkin = new GUIStyle("Button");
			buttonSkin.fixedWidth = 24;
			buttonSkin.fixedHeight = 24;
			buttonSkin.padding = new RectOffset(0, 0, 0, 0);
			buttonSkin.margin = new RectOffset(0, 0, 0, 0);
			// With the backgrounds cleared, only buttonIcon shows on the button.
			buttonSkin.normal.background = buttonSkin.active.background = buttonSkin.hover.background = null;
		}

		GUILayout.BeginVertical(consoleSkin);
		if (showOutput)
			GUILayout.TextArea(Console.Log.ToString(), logSkin);
		if (showCommandline)
		{
			GUILayout.BeginHorizontal();
			UnityEngine.GUI.SetNextControlName("CurrentCommand");
			Console.Commandline.currentCommand = GUILayout.TextField(Console.Commandline.currentCommand, cmdlineSkin);
			if (GUILayout.Button(buttonIcon, buttonSkin))
				cmdLineShouldInterprete = true;
			GUILayout.EndHorizontal();
			// Puts focus back on the command field whenever nothing has focus, so typing always
			// goes there.
			if (UnityEngine.GUI.GetNameOfFocusedControl() == string.Empty)
			{
				Event.current.Use();
				UnityEngine.GUI.FocusControl("CurrentCommand");
			}
		}
		GUILayout.EndVertical();
		if (Event.current.isKey && Event.current.keyCode == KeyCode.UpArrow)
		{
			Event.current.Use();
			Console.Commandline.RecoverLastCommand();
		}
		// Return acts on its key down only, so the line runs once.
		cmdLineShouldInterprete |= (Event.current.type == EventType.KeyDown && (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter));
		if (cmdLineShouldInterprete)
		{
			Event.current.Use();
			Console.Commandline.Interprete();
		}
		// The button flag lasts for this pass only, so a click runs the command once.
		cmdLineShouldInterprete = false;
	}
}
