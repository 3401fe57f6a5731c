// The host: does the engine player's part. It starts the "Title" scene and reads commands, one a
// line, from standard input until "quit" or the end of input.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static int Main(string[] args) {
		Scenes.Register();
		Host.Start(args.Length > 0 ? args[0] : "save", "Title");
		string line;
		// Host.quit is checked before each read, so a "quit" command ends the loop without waiting
		// for another line.
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				// Only argument, format and index errors are reported here, such as "wait" with no
				// number failing at w[1]; any other exception escapes Main.
				Console.WriteLine("? " + e.Message);
			}
		}
		Host.Quit();
		return 0;
	}

	public static void Run(string line) {
		// Runs of spaces collapse, so "  key   A " gives the words "key" and "A".
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0]) {
			case "wait": Host.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
			case "key": Host.Press(w[1]); Host.Frame(); break;
			case "swipe":
				Vector2 centre = new Vector2(640, 360);
				Host.MouseDown(centre);
				Host.Frame();
				// The press is at the screen centre and the release is offset by the two numbers,
				// so "swipe 100 -50" releases at (740, 310), with a frame after each.
				Host.MouseUp(centre + new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)));
				Host.Frame();
				break;
			case "click": Click(w[1], w[2], w.Length > 3 ? w[3] : null); break;
			case "pause": Host.Pause(); break;
			case "resume": Host.Resume(); break;
			case "show": Show(); break;
			case "quit": Host.Quit(); break;
			default: throw new ArgumentException("unknown command " + w[0]);
		}
	}

	// As a UI button does: a public method of a component on the named object, with an int or
	// bool argument.
	public static void Click(string objectName, string method, string arg) {
		GameObject target = GameObject.Find(objectName);
		if (target == null) throw new ArgumentException("no object named " + objectName);
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) {
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)) {
				ParameterInfo[] ps = m.GetParameters();
				// A method matches by name and parameter count alone, and the first match across
				// the components is the one called.
				if (m.Name != method || ps.Length != (arg == null ? 0 : 1)) continue;
				// A bool parameter gets bool.Parse; every other parameter type gets int.Parse.
				object[] values = arg == null ? null : new object[] { ps[0].ParameterType == typeof(bool) ? (object)bool.Parse(arg) : int.Parse(arg) };
				try {
					m.Invoke(mb, values);
				} catch (TargetInvocationException e) {
					// Errors thrown inside the called method go to Host.Report instead of the "?"
					// error line.
					Host.Report(e.InnerException);
				}
				return;
			}
		}
		throw new ArgumentException("no method " + method + " on " + objectName);
	}

	public static void Show() {
		Console.WriteLine("scene: " + Host.sceneName);
		foreach (Text t in Host.FindAll<Text>()) Console.WriteLine(t.name + ": " + t.text);
	}
}
