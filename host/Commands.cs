/*
 * Parses each typed line and acts on the running scene through Frames. The line is cut at the
 * first '#' and split on whitespace, and its first word picks the action: step frames, press or
 * release a key, move the mouse, send a message to the scene's "Menu" object, or print the screen.
 * Show walks the scene's active objects and uses Shown and Position to describe each one that has
 * a sprite, image or text.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's typed commands, one a line; # starts a comment.
/// </summary>
public static class Commands {

	public static void Run(string line) {
		int hash = line.IndexOf('#');
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
		// so "  press   Space  # go" gives ["press", "Space"].
		string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) {
			return;
		}
		switch(words[0]) {
			case "frames":
				int count = 0;
				// TryParse leaves count at 0 when it fails, so a bad or missing number prints the
				// message and steps no frames.
				if(words.Length < 2 || !int.TryParse(words[1], out count)) {
					Console.WriteLine("frames takes a number");
				}
				for(; count > 0; count--) {
					Frames.Step();
				}
				break;
			case "press":
			case "release":
				KeyCode key;
				if(words.Length < 2 || !Enum.TryParse(words[1], out key)) {
					Console.WriteLine(words[0] + " takes a KeyCode name");
				} else {
					// Both commands share this call: "press" passes true and "release" passes
					// false.
					Frames.SetKey(key, words[0] == "press");
				}
				break;
			case "mouse":
				Frames.SetMouse(new Vector2(Number(words[1]), Number(words[2])));
				break;
			case "call":
				// Both the menu scene and the game over scene name their root object "Menu".
				GameObject menu = Frames.SceneObjects().FirstOrDefault(o => o.name == "Menu");
				if(menu == null) {
					Console.WriteLine("no menu in scene " + Frames.sceneName);
				} else {
					// SendMessage calls the method with that name on the menu object's components.
					menu.SendMessage(words[1]);
				}
				break;
			case "show":
				Console.Write(Show());
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// The screen as text: the scene's name, then each active object that shows something.
	/// </summary>
	public static string Show() {
		string screen = "scene: " + Frames.sceneName + "\n";
		foreach(GameObject o in Frames.SceneObjects().Where(o => o.activeInHierarchy)) {
			string shown = Shown(o);
			if(shown != null) {
				screen += "  " + o.name + " " + Position(o.transform) + " " + shown + "\n";
			}
		}
		return screen;
	}

	static string Shown(GameObject o) {
		SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
		Image image = o.GetComponent<Image>();
		TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
		// The checks run in order, so an enabled sprite wins over an image, and an image wins over
		// text. An object with a disabled sprite falls through to its image or text.
		if(sprite != null && sprite.enabled) {
			return "sprite " + (sprite.sprite == null ? "none" : sprite.sprite.name);
		} else if(image != null) {
			Vector2 size = ((RectTransform)o.transform).sizeDelta;
			// The size is rounded to whole units, so a sizeDelta of (990.4, 40) prints as
			// "990x40".
			return "image " + (image.sprite == null ? "" : image.sprite.name + " ") + image.color + " " + size.x.ToString("0") + "x" + size.y.ToString("0");
		} else if(text != null) {
			return "text \"" + text.text + "\"";
		}
		return null;
	}

	/// <summary>
	/// World position, or the anchored position for UI.
	/// </summary>
	static string Position(Transform transform) {
		RectTransform rect = transform as RectTransform;
		if(rect != null) {
			// UI positions print as whole numbers and world positions with two decimals.
			return "(" + rect.anchoredPosition.x.ToString("0") + ", " + rect.anchoredPosition.y.ToString("0") + ")";
		}
		return "(" + transform.position.x.ToString("0.00") + ", " + transform.position.y.ToString("0.00") + ")";
	}

	static float Number(string word) {
		// InvariantCulture makes "0.5" parse with a dot on any system locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
