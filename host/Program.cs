using System;
using UnityEngine;

/// <summary>
/// Plays Unity's part: sets up the scenes, starts in the menu and runs the typed commands from
/// standard input until it ends.
/// </summary>
public static class Program {
	public static void Main() {
		Scenes.Register();
		Frames.Load("menu");
		string line;
		while((line = Console.ReadLine()) != null) {
			Commands.Run(line);
		}
	}
}
