/*
 * Holds the shared static state of an in-game command console: a capped text log, a one-line
 * command interpreter and the operations it dispatches. Text placed in Commandline.currentCommand
 * is run by Interprete, which echoes it to Log and picks an Operation by its first word. Any first
 * word it does not know is treated as a GameObject name. Operations report back only through
 * Log.Echo. The GameObject found by a select stays in selectedGameObject between commands, and the
 * log is trimmed from its oldest end once it passes maxLines lines.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Console
{
	/// <summary>
	/// ConsoleBehaviour reads and toggles this flag, and the exit commands set it to false to close
	/// the console.
	/// </summary>
	public static bool isOpened = false;
	private const string version     = "0.2";
	private const string versionName = "Patched Broken Pip Boy";
	/// <summary>
	/// This variable is used to select a GameObject in the hierarchy and call functions on them.
	/// </summary>
	public static GameObject selectedGameObject;

	/// <summary>
	/// When true, each Echo also goes to Unity's Debug.Log; the debuglog command flips it.
	/// </summary>
	public static bool debugLog = false;

	/// <summary>
	/// Runs once, before the first access to a Console member, and logs the version banner.
	/// </summary>
	static Console()
	{
		Operation.LogConsoleInformation();
	}

	public static class Log
	{
		public static bool autoClear = false;

		static Log()
		{
			stringBuilder = new StringBuilder();
		}

		/// <summary>
		/// Counts lines by splitting the whole log text on newline, so it rebuilds the string on
		/// every read.
		/// </summary>
		private static int crtLines
		{
			get
			{
				return stringBuilder.ToString().Split("\n".ToCharArray()[0]).Length;
			}
		}
		/// <summary>
		/// Writes a line to the logger.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void Echo(string message)
		{
			// With autoClear on, each Echo starts from an empty log, so only the newest message
			// remains.
			if (autoClear)
				Clear();
			if (crtLines == 0)
				stringBuilder.Append(message);
			else
				stringBuilder.AppendLine(message);
			if (Console.debugLog)
				Debug.Log(message);
			// Runs after the append and removes at most one oldest line per Echo once the count
			// passes maxLines.
			DecrementConsoleLog();
		}
		/// <summary>
		/// Clears all entries in the logger.
		/// </summary>
		public static void Clear()
		{
			stringBuilder = new StringBuilder();
			System.GC.Collect();
		}
		/// <summary>
		/// Returns the current logger to be displayed.
		/// </summary>
		/// <returns></returns>
		public static string ToString()
		{
			return stringBuilder.ToString();
		}

		private static void DecrementConsoleLog()
		{
			if (crtLines <= maxLines)
				return;
			RemoveLine();
		}
		/// <summary>
		/// Drops everything up to and including the first newline, which is the oldest line; a log
		/// with no newline is left as it is.
		/// </summary>
		private static void RemoveLine()
		{
			int idx = stringBuilder.ToString().IndexOf("\n");
			if (idx < 0)
				return;
			stringBuilder.Remove(0, idx + 1);
		}

		/// <summary>
		/// The line cap that DecrementConsoleLog checks against.
		/// </summary>
		private static int maxLines = 25;
		private static StringBuilder stringBuilder;
	}

	public static class Commandline
	{
		public struct Command
		{
			public string action;
			public string[] args;
		}

		/// <summary>
		/// ConsoleBehaviour binds this to the text field, and Interprete empties it after running
		/// it.
		/// </summary>
		public static string currentCommand = string.Empty;
		private static string lastCommand = string.Empty;
		private static bool autoClear = false;

		public static void Interprete()
		{
			// The command itself is echoed after this clear, so it stays visible under autoclear.
			if (autoClear)
				Console.Log.Clear();
			// Splits on single spaces, so two spaces in a row give an empty part; "count Camera"
			// gives "count" with the argument "Camera".
			if (currentCommand.Contains(" "))
				crtCmdParts = currentCommand.Split(' ');
			else
				crtCmdParts = new string[] { currentCommand };
			string argument = crtCmdParts.Length > 1 ? crtCmdParts[1] : string.Empty;
			Console.Log.Echo(currentCommand);
			// Only the first word picks the case, and it is matched case-insensitively.
			switch (crtCmdParts[0].ToLower())
			{
			case "h":
			case "help":
				Console.Operation.Help();
				break;
			case "clr":
			case "clear":
				Console.Log.Clear();
				break;
			case "autoclear":
				autoClear = !autoClear;
				break;
			case "debuglog":
				Console.debugLog = !Console.debugLog;
				break;
			case "sel":
			case "select":
				// Commands taking an argument get an empty one when none was typed, so "sel" alone
				// reports that nothing is found.
				Console.Operation.Select(argument);
				break;
			case "find":
				Operation.Find.GameObject(argument);
				break;
			case "count":
				Console.Operation.Count(argument);
				break;
			case "q":
			case "quit":
			case "bye":
			case "exit":
				Console.isOpened = false;
				break;
			case "go":
			case "gameobject":
			// Any unknown first word lands here with every part, the first taken as the GameObject
			// name, so "Foo enable" enables Foo.
			default:
				Console.Operation.Gameobject(crtCmdParts);
				break;
			}
			// Kept so RecoverLastCommand can restore it on the Up arrow.
			lastCommand = currentCommand;
			currentCommand = string.Empty;
		}

		public static void RecoverLastCommand()
		{
			currentCommand = lastCommand;
		}

		private static string[] crtCmdParts;
	}

	public static class Operation
	{
		public static void Help()
		{
			// Clearing first keeps the help text from being pushed out by the line cap.
			Console.Log.Clear();
			LogConsoleInformation();
			Console.Log.Echo(string.Empty);
			Console.Log.Echo("  You can directly call GameObjects by their names. E.g.");
			Console.Log.Echo("    Foo Bar 42");
			Console.Log.Echo("  would try to find a GameObject named Foo send a message to Bar with the arg 42.");
			Console.Log.Echo(string.Empty);
			Console.Log.Echo("  Calls SetActive on Foo");
			Console.Log.Echo("    Foo [enable|disable]");
			Console.Log.Echo(string.Empty);
			Console.Log.Echo("  Select GameObject by name Foo");
			Console.Log.Echo("    sel Foo");
			Console.Log.Echo(string.Empty);
			Console.Log.Echo("q, quit, bye, exit =\n    Closes the console");
		}
		/// <summary>
		/// Finds a GameObject and assigns it to Console.selectedGameObject.
		/// </summary>
		/// <param name="name">Input a name.</param>
		public static GameObject Select(string name)
		{
			// "?" reports the current selection without changing it.
			if (name.Equals("?"))
			{
				Console.Log.Echo("Selected GameObject is " + (Console.selectedGameObject != null ? Console.selectedGameObject.name : "{Nothing}") + ".");
				return Console.selectedGameObject; 
			}
			var go = GameObject.Find(name);
			// On a miss the previous selection stays in place and null is returned, which
			// Gameobject uses to abort.
			if (go == null)
			{
				Console.Log.Echo("Can't find Gameobject with name " + name);
				return go;
			}
			Console.selectedGameObject = go;
			Console.Log.Echo("Selected " + Console.selectedGameObject.name + ".");
			return Console.selectedGameObject;
		}
		/// <summary>
		/// Executes a command on the GameObject named by the first argument.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public static void Gameobject(string[] args)
		{
			// Needs at least a GameObject name and a function word.
			if (args.Length < 2)
			{
				Console.Log.Echo("gameObjectName funcToCall arg");
				return;
			}
			// Find & Select GameObject
			if (Select(args[0]) == null)
			{
				Console.Log.Echo("No GameObject selected!\nAborting.");
				return;
			}
			string funcName = args[1];
			// Words after the function word become call arguments; the exact literals "true" and
			// "false" become bools and all else stays a string, so "Foo send Eat apple" yields
			// ["Eat", "apple"].
			object[] func_args = new object[args.Length - 2];
			for (int i = 2; i < args.Length; i++)
			{
				func_args[i-2] = args[i].Equals("true") || args[i].Equals("false") ? (object) System.Convert.ToBoolean(args[i]) : (object) args[i];
			}
			// The aliases set activity, send forwards a message, and any other word becomes a
			// reflection call on the GameObject.
			switch (funcName.ToLower())
			{
			case "go":
			case "awake":
			case "activate":
			case "enable":
				SetActive(Console.selectedGameObject, true);
				break;
			case "rest":
			case "sleep":
			case "deactivate":
			case "disable":
				SetActive(Console.selectedGameObject, false);
				break;
			case "send":
				// Expects the message name as the first extra argument.
				if (func_args.Length == 0)
				{
					Console.Log.Echo("gameObjectName send message arg");
					break;
				}
				SendMessage(Console.selectedGameObject, func_args);
				break;
			default:
				CallFunc(Console.selectedGameObject, funcName, func_args);
				break;
			}
		}
		/// <summary>
		/// Finds the count of Objects of the given type.
		/// </summary>
		/// <returns>The count.</returns>
		/// <param name="typeName">Type name.</param>
		public static int Count(string typeName)
		{
			// Builds an assembly-qualified name in the UnityEngine namespace and assembly; -1
			// (type not found) is reported apart from a count of 0.
			int res = GetCountOfType("UnityEngine." + typeName + ", UnityEngine");
			switch(res)
			{
			case -1:
				Console.Log.Echo("Type " + typeName + " doesn't exist!");
				break;
			case 0:
				Console.Log.Echo("No objects of type " + typeName + " found!");
				break;
			default:
				Console.Log.Echo("Found " + res + " of " + typeName + ".");
				break;
			}
			return res;
		}

		private static int GetCountOfType(string typeName)
		{
			// The lookup ignores case and returns null instead of throwing when no type matches.
			var type = System.Type.GetType(typeName, false, true);
			if (type == null)
				return -1;
			var objects = UnityEngine.Object.FindObjectsOfType(type);
			if (objects == null)
				return 0;
			return objects.Length;
		}

		private static void SetActive(GameObject go, bool active)
		{
			Console.Log.Echo(go.name + ".SetActive( " + active + " );");
			go.SetActive(active);
		}

		private static void SendMessage(GameObject go, object[] parameters)
		{
			// The first extra argument is the message name, a second one, if present, is sent as
			// its value, and any further ones are ignored.
			string message		= (string) parameters[0];
			object value		= 1 < parameters.Length ? parameters[1] : null;
			if (value == null)
			{
				Console.Log.Echo(go.name + ".SendMessage( " + message + " );");
				go.SendMessage(message);
			}
			else 
			{
				Console.Log.Echo(go.name + ".SendMessage( " + message + ", " + value + " );");
				go.SendMessage(message, value);
			}
		}

		private static void CallFunc(GameObject go, string funcName, object[] arg)
		{
			System.Type type = typeof(GameObject);
			// Looks up public methods of GameObject only, not of its components; the overload is
			// the one taking the given arguments' types, e.g. "Foo SendMessage Bar" finds
			// SendMessage(string).
			System.Reflection.MethodInfo m = type.GetMethod(funcName, System.Type.GetTypeArray(arg));
			if (m == null)
			{
				Console.Log.Echo("Method " + funcName + " can't be found!");
				return;
			}
			// A non-null return value is echoed to the log.
			object res = m.Invoke(go, arg);
			if (res != null)
			{
				Console.Log.Echo(res.ToString());
			}
		}

		public static void LogConsoleInformation()
		{
			Console.Log.Echo("Unyx Console " + version + " - " + versionName);
		}

		public static class Find
		{
			public struct Cache<T> where T : UnityEngine.Object
			{
				public string search;
				public List<GameObject> foundObjects;
			}

			/// <summary>
			/// Holds the last find's search text and matches; the list is created once and cleared
			/// on each find.
			/// </summary>
			private static Cache<GameObject> gameObjectsCache;

			/// <summary>
			/// Column widths for the LID and GID columns.
			/// </summary>
			private static int padLId = 3;
			private static int padGId = 5;

			public static void GameObject(string name)
			{
				gameObjectsCache.search = name;
				if (gameObjectsCache.foundObjects == null)
					gameObjectsCache.foundObjects = new List<GameObject>();
				gameObjectsCache.foundObjects.Clear();
				var stringBuilder = new StringBuilder();
				var objects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
				stringBuilder.AppendLine("LID".PadLeft(padLId) + " " + "GID".PadLeft(padGId) + " Hirarchy");
				stringBuilder.AppendLine("--------------------------------------------------------------------------------");
				// Lists the first 10 matches among all objects returned.
				for(int i = 0; i < objects.Length && gameObjectsCache.foundObjects.Count < 10; i++)
				{
					// A case-sensitive substring test, so "Cam" matches "Main Camera".
					if (objects[i].name.Contains(name))
					{
						gameObjectsCache.foundObjects.Add(objects[i]);
						// The LID is the match's position in foundObjects, counting from 0.
						string index = (gameObjectsCache.foundObjects.Count - 1).ToString();
						if (objects[i].transform.parent == null)
						{
							stringBuilder.AppendLine(index.PadLeft(padLId) + " " + objects[i].GetInstanceID().ToString().PadLeft(padGId) + " " + objects[i].name);
						}
						else
						{
							// Walks up to the root, prepending each parent's name, which gives a
							// path such as "Root > Arm > Hand".
							Transform parent = objects[i].transform.parent;
							StringBuilder parentsName = new StringBuilder(objects[i].name);
							while(parent != null)
							{
								parentsName.Insert(0, parent.name + " > ");
								parent = parent.parent;
							}
							stringBuilder.AppendLine(index.PadLeft(padLId) + " " + objects[i].GetInstanceID().ToString().PadLeft(padGId) + " " + parentsName.ToString());
						}
					}
				}
				stringBuilder.AppendLine("--------------------------------------------------------------------------------");
				stringBuilder.AppendLine("If only one object was found you may select it by sel Foo otherwise you should ");
				stringBuilder.AppendLine("provide the given LID sel Foo 0 .");
				// The whole table goes into the log as one Echo.
				Console.Log.Echo(stringBuilder.ToString());
				System.GC.Collect();
			}
		}
	}
}
