using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the host's scenes with the host's own typed commands and keeps what they print.
/// </summary>
public class GameSession : IDisposable {
	private StringWriter output = new StringWriter();
	private TextWriter console = Console.Out;

	public GameSession() {
		Frames.Reset();
		Console.SetOut(output);
		Scenes.Register();
		Frames.Load("menu");
	}

	public void Dispose() {
		Console.SetOut(console);
	}

	public string Output {
		get { return output.ToString(); }
	}

	public void Run(params string[] lines) {
		foreach(string line in lines) {
			Commands.Run(line);
		}
	}

	public void EnterGame() {
		Run("frames 1", "call StartGame", "frames 1");
	}

	public List<T> All<T>() {
		return Frames.SceneObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
	}

	public Game Game {
		get { return All<EntityEngine>()[0].GetService<Game>(); }
	}

	public Rect View {
		get { return Game.entityEngine.GetService<CameraController>().GetCameraRect(); }
	}

	/// <summary>
	/// Runs frames until done holds, at most max of them; says whether it came.
	/// </summary>
	public bool RunUntil(Func<bool> done, int max = 1200) {
		for(int i = 0; i < max && !done(); i++) {
			Run("frames 1");
		}
		return done();
	}

	/// <summary>
	/// The first live pigeon well inside the view, once one has flown in.
	/// </summary>
	public NewPidgeon PidgeonInView() {
		RunUntil(() => Pidgeons().Any(), 1800);
		return Pidgeons().First();
	}

	private IEnumerable<NewPidgeon> Pidgeons() {
		return All<NewPidgeon>().Where(p => !p.IsDying() && p.transform.position.x < View.xMax - 2 && p.transform.position.x > View.xMin + 3);
	}

	/// <summary>
	/// Flies Robin to the top or bottom left corner, out of most pigeons' way.
	/// </summary>
	public void Hide(string upOrDown = "UpArrow") {
		Run("press " + upOrDown, "press LeftArrow", "frames 90", "release " + upOrDown, "release LeftArrow");
	}

	/// <summary>
	/// Clicks where an arrow leaving Robin now meets the target, allowing for its flight time, the
	/// target's motion and the arrow's drop.
	/// </summary>
	public void ShootAt(Transform target, Vector2 velocity) {
		Vector2 from = Game.robin.transform.position;
		Vector2 aim = target.position;
		for(int i = 0; i < 3; i++) {
			float t = (aim - from).magnitude / Game.robin.arrowPrefab.speed;
			aim = (Vector2)target.position + velocity * t + new Vector2(0, 0.5f * 9.81f * 0.5f * t * t);
		}
		Rect view = View;
		float x = (aim.x - view.xMin) / view.width * 1920, y = (aim.y - view.yMin) / view.height * 1080;
		Run(FormattableString.Invariant($"mouse {x} {y}"), "press Mouse0", "frames 1", "release Mouse0");
	}

	/// <summary>
	/// Every quarter second, shoots at the part of the first pigeon in view that has one, until
	/// done holds.
	/// </summary>
	public bool ShootUntil(Func<NewPidgeon, Component> part, Func<bool> done, int shots = 40) {
		for(int i = 0; i < shots && !done(); i++) {
			NewPidgeon pidgeon = Pidgeons().FirstOrDefault(p => part(p) != null);
			if(pidgeon != null) {
				ShootAt(part(pidgeon).transform, pidgeon.body.velocity);
			}
			RunUntil(done, 15);
		}
		return done();
	}
}
