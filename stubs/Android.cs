// Stand-in for the Unity engine's Android bridge and the phone's permission dialog
// (UniAndroidPermission). There is no Java here: a call prints "[android] class.method(args)".
// The device starts holding no permission; what it is granted is kept in permissions.txt in the
// data folder, so it lasts across starts.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	internal static class Device {
		static readonly HashSet<string> held = new HashSet<string>();
		static string file { get { return Path.Combine(Host.dataFolder, "permissions.txt"); } }

		internal static void load() {
			held.Clear();
			if (File.Exists(file)) held.UnionWith(File.ReadAllLines(file));
		}
		internal static bool holds(string permission) { return held.Contains(permission); }
		internal static void grant(string permission) {
			held.Add(permission);
			File.WriteAllLines(file, held);
		}
	}

	public class AndroidJavaObject : IDisposable {
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		protected object call(string method, object[] args) {
			Console.WriteLine("[android] " + className + "." + method + "(" + string.Join(", ", args) + ")");
			if (method == "checkSelfPermission") return Device.holds(args[1].ToString()) ? 0 : -1;
			return null;
		}

		public void Call(string methodName, params object[] args) { call(methodName, args); }
		public void Dispose() { }
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) {
			call(fieldName, new object[0]);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			object result = call(methodName, args);
			return result is T ? (T)result : default(T);
		}
	}
}

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission {
	static string name(AndroidPermission permission) { return "android.permission." + permission; }

	public static bool IsPermitted(AndroidPermission permission) { return UnityEngine.Device.holds(name(permission)); }

	// The dialog grants the permission at once.
	public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null) {
		UnityEngine.Device.grant(name(permission));
		if (onAllow != null) onAllow();
	}
}
