/*
 * Drives the whole game through a GameSession and checks what the player would see and hear. Each
 * test enters a scene and feeds frame, key, mouse and call commands through Run or RunUntil. It
 * then reads the session's objects, its Output log of played sounds and opened pages, and the HUD
 * text from Commands.Show. Frames.sceneName tells which scene is loaded, and GameOverData and
 * PlayerPrefs carry a round's results into the game-over scene. xUnit constructs the class anew
 * for every test, so each test gets its own session, which is disposed when it ends.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, played through the host's scenes and commands.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// A new session for each test, because xUnit builds a fresh instance per test and calls
	/// Dispose afterwards.
	/// </summary>
	private GameSession session = new GameSession();

	public void Dispose() {
		session.Dispose();
	}

	[Fact]
	public void MenuPlaysTheThemeAndStartGameLoadsTheGame() {
		// One frame on the menu is enough for the theme to start playing.
		session.Run("frames 1");
		Assert.Contains("play: theme", session.Output);
		session.Run("call StartGame", "frames 1");
		Assert.Equal("game", Frames.sceneName);
	}

	[Fact]
	public void GameStartMakesRobinTheHudAndTheFirstWaveWithInjectedServices() {
		session.EnterGame();
		session.Run("frames 1");
		Assert.NotNull(session.Game.robin);
		Assert.Contains("Mulla (-700, 480) text \"0 Mulla\"", Commands.Show());
		// Exactly one of each injected service exists after the first frame of the game.
		Assert.Single(session.All<WaveSpawner>());
		Assert.Single(session.All<CameraController>());
		Assert.Single(session.All<World>());
		Assert.Single(session.All<HatController>());
	}

	[Fact]
	public void RobinAcceleratesToMaxSpeedSlowsDownStopsAtTheEdgeAndFacesThePointer() {
		session.EnterGame();
		Robin robin = session.Game.robin;
		// After four frames of holding right the velocity is only 2, so Robin is still
		// accelerating. Twenty more frames bring him to maxSpeed.
		session.Run("press RightArrow", "frames 4");
		Assert.Equal(2f, robin.body.velocity.x, 3);
		session.Run("frames 20");
		Assert.Equal(robin.maxSpeed, robin.body.velocity.magnitude, 3);
		session.Run("release RightArrow", "frames 15");
		// Fifteen frames at 1/60 s make 0.25 s, so the expected speed is maxSpeed less a quarter
		// second of deceleration.
		Assert.Equal(robin.maxSpeed - robin.deceleration * 0.25f, robin.body.velocity.x, 2);
		// Held for 300 frames, Robin runs into the right side of the view and stops there, between
		// half a unit inside xMax and 0.2 beyond it.
		session.Run("press RightArrow", "frames 300");
		Assert.Equal(0, robin.body.velocity.x);
		Assert.InRange(robin.transform.position.x, session.View.xMax - 0.5f, session.View.xMax + 0.2f);

		// With the pointer at the left of the screen and Robin at the right edge, he turns left:
		// the flip container mirrors to -1 and the bow points at 180 degrees.
		session.Run("mouse 0 540", "frames 1");
		Assert.Equal(-1, robin.flipContainer.localScale.x);
		Assert.Equal(180, robin.bow.transform.eulerAngles.z, 0);
	}

	[Fact]
	public void ClicksShootArrowsTowardThePointerWithTheBowSoundAtMostEveryQuarterSecond() {
		session.EnterGame();
		// This pointer position gives a first arrow that flies almost straight up, faster than 20
		// in y and under 1 in x.
		session.Run("mouse 312 1080", "press Mouse0", "frames 1");
		Vector2 velocity = session.All<NewArrow>()[0].body.velocity;
		Assert.True(velocity.y > 20 && Mathf.Abs(velocity.x) < 1);
		// 29 more release-and-press cycles of two frames each. Every click makes an arrow, 30 in
		// all, but over these 59 frames the bow sound plays only one to five times.
		for(int i = 1; i < 30; i++) {
			session.Run("release Mouse0", "frames 1", "press Mouse0", "frames 1");
		}
		Assert.Equal(30, session.All<NewArrow>().Count);
		Assert.InRange(Regex.Matches(session.Output, "play: bow").Count, 1, 5);
	}

	[Fact]
	public void WavesFollowEachOtherWithTheAnnouncementAndPidgeonsComeFromTheRight() {
		session.EnterGame();
		NewPidgeon first = null;
		// The assignment inside the condition keeps the first pigeon found once RunUntil stops.
		session.RunUntil(() => (first = session.All<NewPidgeon>().FirstOrDefault()) != null);
		Assert.True(first.transform.position.x > session.View.xMax);
		Assert.True(first.body.velocity.x < 0);

		WaveSpawner wave = session.All<WaveSpawner>()[0];
		// A pigeon spawned at y -3 and sent down to -4 dives and then levels out within 60 frames.
		NewPidgeon diver = wave.SpawnPidgeon(wave.configs[0], -3);
		diver.QueueTargetY(-4);
		session.Run("frames 60");
		// Level again after its dive, the pigeon has tilted back upright.
		Assert.Equal(0, diver.rotateContainer.localEulerAngles.z);
		// Waits up to 1800 frames for a WaveSpawner other than the first to appear, which marks
		// the start of the next wave.
		Assert.True(session.RunUntil(() => session.All<WaveSpawner>().Any(w => w != wave), 1800));
		PidgeonUI announcement = session.All<PidgeonUI>()[0];
		session.Run("frames 1");
		// The wave title starts at x 2880 and slides to 0 within 90 frames.
		Assert.Equal(2880, announcement.titleLabel.anchoredPosition.x);
		session.Run("frames 90");
		Assert.Equal(0, announcement.titleLabel.anchoredPosition.x, 0);
	}

	[Fact]
	public void HitPidgeonBleedsAndAtZeroLivesFallsDropsCoinsAndShakesTheCamera() {
		session.EnterGame();
		session.Hide();
		// The camera's resting position is recorded before any hit, so the shake and its settling
		// can be compared with it.
		Transform camera = session.All<CameraController>()[0].camera.transform;
		Vector3 still = camera.position;
		// Shoots at each pigeon's model until one is dying. The first argument picks the part to
		// aim at.
		Assert.True(session.ShootUntil(p => p.model, () => session.All<NewPidgeon>().Any(p => p.IsDying())));
		NewPidgeon pidgeon = session.All<NewPidgeon>().First(p => p.IsDying());
		Assert.Contains("play: impact", session.Output);
		Assert.Contains(pidgeon.model.GetComponentsInChildren<Transform>(), t => t.name == "BloodStream(Clone)");
		Assert.Contains(session.All<BodyPart>(), p => p.name == "Feather(Clone)");
		// A dying pigeon has bled, shed feathers, dropped at least three coins, falls with gravity
		// scale 2 and has lost its pouch.
		Assert.True(session.All<Coin>().Count >= 3);
		Assert.Equal(2, pidgeon.body.gravityScale);
		Assert.Null(pidgeon.GetComponentInChildren<Pouch>());
		session.Run("frames 1");
		// One frame later the camera has moved off its rest position, and 30 frames after that it
		// is back exactly.
		Assert.NotEqual(still, camera.position);
		session.Run("frames 30");
		Assert.Equal(still, camera.position);
	}

	[Fact]
	public void HitHatFallsOffWithItsCoinsAndJoinsTheCollection() {
		session.EnterGame();
		session.Hide();
		// The selector yields the hat only while it is still under the pigeon, so a fallen hat is
		// not aimed at again. Shooting stops once a HatCollection exists.
		Assert.True(session.ShootUntil(p => p.hatBody.IsChildOf(p.transform) ? p.hatBody : null, () => session.All<HatCollection>().Any()));
		// The fallen hat's body is left without a parent.
		Assert.Contains(session.All<Rigidbody2D>(), b => b.name == "HatBody" && b.transform.parent == null);
		Assert.NotEmpty(session.All<Coin>());
	}

	[Fact]
	public void HitPouchDropsACoinEachHitAndTwentyMoreAndFallsOnTheLast() {
		session.EnterGame();
		session.Hide("DownArrow");
		// A limit of 80 bounds each shooting loop. A pouch below 3 lives has been hit at least
		// once, and that hit dropped a coin.
		Assert.True(session.ShootUntil(p => p.GetComponentInChildren<Pouch>(), () => session.All<Pouch>().Any(p => p.lives < 3), 80));
		Assert.NotEmpty(session.All<Coin>());
		Assert.True(session.ShootUntil(p => p.GetComponentInChildren<Pouch>(), () => session.All<Pouch>().Any(p => p.IsDead()), 80));
		// One coin per hit plus twenty more on the last hit makes at least 21.
		Assert.True(session.All<Coin>().Count >= 21);
		// The dead pouch is detached from its pigeon.
		Assert.Null(session.All<Pouch>().First(p => p.IsDead()).transform.parent);
	}

	[Fact]
	public void RobinTouchingACoinGetsItsMoneyOnTheHud() {
		session.EnterGame();
		Robin robin = session.Game.robin;
		NewPidgeon pidgeon = session.PidgeonInView();
		// Poop dropped on Robin hurts him first, so the health a coin restores can be seen.
		robin.entityEngine.InstantiateEntity(pidgeon.poopPrefab, robin.transform.position);
		session.Run("frames 30");
		float hurt = robin.GetHealth();
		Coin coin = robin.entityEngine.InstantiateEntity(pidgeon.coinPrefab, robin.transform.position);
		coin.Init(robin.transform.position, Vector2.up);
		session.Run("frames 2");
		Assert.Equal(1, robin.GetMullas());
		Assert.True(robin.GetHealth() > hurt);
		Assert.Contains("text \"1 Mulla\"", Commands.Show());
		// The picked-up coin is either destroyed, which Unity's == treats as null, or marked dead.
		Assert.True(coin == null || coin.IsDead());
	}

	[Fact]
	public void RobinHitDrainsHealthOnTheHudThenBleedsFinalizesHatsAndEndsTheGame() {
		session.EnterGame();
		Robin robin = session.Game.robin;
		Poop poopPrefab = session.PidgeonInView().poopPrefab;
		Image bar = session.All<UI>()[0].healthBorder;
		robin.entityEngine.InstantiateEntity(poopPrefab, robin.transform.position);
		session.Run("frames 20");
		Assert.True(robin.GetHealth() < 1);
		// A hurt Robin shrinks the health bar below 990 wide and tints it with some red.
		Assert.True(bar.GetComponent<RectTransform>().sizeDelta.x < 990);
		Assert.True(bar.color.r > 0);

		// Zeroed first, so finding 3 afterwards shows that Robin's death finalized the hats into
		// GameOverData.
		GameOverData.totalAchievements = 0;
		// A poop lands on Robin every frame, for up to 600 frames, until his health is zero.
		Assert.True(session.RunUntil(() => {
			robin.entityEngine.InstantiateEntity(poopPrefab, robin.transform.position);
			return robin.GetHealth() == 0;
		}, 600));
		Assert.Equal(3, GameOverData.totalAchievements);
		session.Run("frames 60");
		Assert.Contains(session.All<BodyPart>(), p => p.name == "Blood(Clone)");
		// Robin bleeds, but the game scene stays for 60 frames after his death and gives way to
		// the game-over scene within 250 more.
		Assert.Equal("game", Frames.sceneName);
		session.Run("frames 250");
		Assert.Equal("gameover", Frames.sceneName);
	}

	[Fact]
	public void GameOverShowsMoneyRaisesTheHighScoreCyclesHatsAndRetries() {
		// With a stored high score of 100, a stored total of 10 and a round's 42, the total
		// becomes 52. The high score stays 100 because 42 is lower.
		PlayerPrefs.SetInt("HighScore", 100);
		PlayerPrefs.SetInt("Total Money", 10);
		GameOverData.money = 42;
		GameOverData.achievementsUnlocked = 1;
		GameOverData.totalAchievements = 3;
		GameOverData.collection.Clear();
		Frames.Load("gameover");
		// The collection is filled with every hat after the scene loads. The screen shows Top Hat
		// first and Cap Hat 60 frames later.
		GameOverData.collection.AddRange(session.All<GameOverMenu>()[0].hatController.allHats);
		session.Run("frames 1");
		string screen = Commands.Show();
		Assert.Contains("You got 42 Mulla! Highscore: 100", screen);
		Assert.Contains("Total: 52 Mulla", screen);
		// The bonus offer is matched by pattern, so any of 3000 to 7000 passes.
		Assert.Matches("Get [3-7]000 bonus Mulla!", screen);
		Assert.Contains("1 of 3 hats", screen);
		Assert.Contains("\"Top Hat\"", screen);
		session.Run("frames 60");
		Assert.Contains("\"Cap Hat\"", Commands.Show());

		// A round of 150 beats the stored 100, so loading the screen raises HighScore to 150.
		GameOverData.money = 150;
		Frames.Load("gameover");
		session.Run("frames 1");
		Assert.Equal(150, PlayerPrefs.GetInt("HighScore"));
		// Buy opens a page, which shows up in the Output log. Retry loads the game scene again.
		session.Run("call Buy");
		Assert.Contains("open: https://donate.example/supporter", session.Output);
		session.Run("call Retry", "frames 1");
		Assert.Equal("game", Frames.sceneName);
	}

	[Fact]
	public void EntitiesLeavingTheViewAreRemovedAndPooledOnesGoBackToTheirPool() {
		session.EnterGame();
		NewPidgeon pidgeon = session.PidgeonInView();
		// A pigeon in view flies out of it and is destroyed within 1200 frames.
		Assert.True(session.RunUntil(() => pidgeon == null, 1200));

		EntityEngine engine = session.Game.entityEngine;
		Coin prefab = session.PidgeonInView().coinPrefab;
		// A coin from the cache, moved 5 below the bottom of the view, is deactivated within 3
		// frames rather than destroyed. The next cached request hands back the very same object,
		// active again.
		Coin coin = engine.InstantiateEntityCached(prefab);
		coin.transform.position = new Vector3(0, session.View.yMin - 5, 0);
		session.Run("frames 3");
		Assert.False(coin.gameObject.activeSelf);
		Assert.Same(coin, engine.InstantiateEntityCached(prefab));
		Assert.True(coin.gameObject.activeSelf);
	}
}
