// Stand-in for Unity's Debug, Application, PlayerPrefs and StackTraceUtility: output goes to the
// console and PlayerPrefs live in PlayerPrefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Does nothing; Unity draws it in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Application {
		public static bool isPlaying => true;
		public static void OpenURL(string url) => Console.WriteLine("open: " + url);
	}

	public static class StackTraceUtility {
		public static string ExtractStackTrace() => Environment.StackTrace;
	}

	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) {
			Values[key] = value.ToString();
			// Writes the file on each SetInt; Unity writes to disk only on Save or quit.
			Save();
		}
		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "\t" + p.Value);
			File.WriteAllLines(file, lines);
		}
	}
}
