// Stand-in for Unity's UnityEngine.Input and KeyCode: keys and pointer are set by the host through
// Frames.SetKey/SetMouse; Down/Up hold for the one frame after the change.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Space, Return, Escape, LeftShift, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0
	}

	public static class Input {
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(),
			nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

		/// Pixels, (0,0) bottom left.
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		/// <summary>
		/// Only button 0 has a named key here; Unity maps buttons 1 to 6 to Mouse1 to Mouse6, which
		/// this enum lacks.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

		internal static void Set(KeyCode key, bool isHeld) {
			if (isHeld ? held.Add(key) : held.Remove(key)) (isHeld ? nextDown : nextUp).Add(key);
		}
		internal static void NextFrame() {
			(down, nextDown) = (nextDown, down);
			(up, nextUp) = (nextUp, up);
			nextDown.Clear();
			nextUp.Clear();
		}
		internal static void Reset() {
			foreach (HashSet<KeyCode> s in new[] { held, down, up, nextDown, nextUp }) s.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
