/*
 * Builds the game's prefabs and scenes in code. Register clears the sprite cache, sets the layer
 * names and the collision matrix, runs MakePrefabs through Frames.Build, and maps the scene names
 * "menu", "game" and "gameover" to their builders. MakePrefabs fills the static prefab fields that
 * BuildGame and BuildGameOver read. The small helpers Child, Art, Text, Picture and Body make each
 * object or component and return it so its fields can be set. Sprites are cached by name, so every
 * request for the same name returns one shared Sprite, but each Sound call makes a new clip.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes and prefabs, built in code as Unity's scene and prefab files would hold them:
/// objects placed, serialized fields filled, blank named placeholders for art and sound.
/// </summary>
public static class Scenes {

	/// <summary>
	/// The six layers are consecutive, 8 through 13, and SetUpLayers pairs them in this order with
	/// its name array.
	/// </summary>
	const int robinLayer = 8, arrowLayer = 9, pidgeonLayer = 10, bodyPartLayer = 11, coinLayer = 12, poopLayer = 13;

	/// <summary>
	/// Sprite uses this cache, so two requests for "hat Top" return the same object. Register
	/// clears it before building again.
	/// </summary>
	static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	/// <summary>
	/// MakePrefabs sets these fields, and BuildGame and BuildGameOver read them later.
	/// </summary>
	static GameObject gamePrefab, enginePrefab, hatControllerPrefab;

	/// <summary>
	/// Sets up the layers and prefabs and registers the scene builders; the host then loads "menu".
	/// </summary>
	public static void Register() {
		sprites.Clear();
		SetUpLayers();
		// The scene builders are registered after this call because they rely on the prefab fields
		// that MakePrefabs fills.
		Frames.Build(MakePrefabs);
		Frames.scenes["menu"] = BuildMenu;
		Frames.scenes["game"] = BuildGame;
		Frames.scenes["gameover"] = BuildGameOver;
	}

	/// <summary>
	/// Robin's own arrows and body parts pass by Robin; coins, pigeons and poop reach it, and
	/// arrows reach pigeons, their hats and pouches. Nothing else meets.
	/// </summary>
	static void SetUpLayers() {
		string[] names = { "Robin", "Arrow", "Pidgeon", "Body Part", "Coin", "Poop" };
		for(int i = 0; i < names.Length; i++) {
			// Index i goes to layer 8 + i, so "Robin" is layer 8 and "Poop" is layer 13.
			Frames.SetLayerName(robinLayer + i, names[i]);
		}
		// Every pair is ignored first, including each layer with itself, so objects on the same
		// layer never collide. The four pairs below are then turned back on.
		for(int a = 0; a < 32; a++) {
			for(int b = 0; b < 32; b++) {
				Physics2D.IgnoreLayerCollision(a, b);
			}
		}
		Physics2D.IgnoreLayerCollision(robinLayer, pidgeonLayer, false);
		Physics2D.IgnoreLayerCollision(robinLayer, coinLayer, false);
		Physics2D.IgnoreLayerCollision(robinLayer, poopLayer, false);
		// Arrows only reach the pigeon layer. Pouches and each pigeon's hat body are set to that
		// layer too, so arrows hit them.
		Physics2D.IgnoreLayerCollision(arrowLayer, pidgeonLayer, false);
	}

	static void BuildMenu() {
		// Commands' "call" finds this object by the name "Menu".
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<StartMenu>().themeSong = Sound("theme");
		Text(menu, "Title", "Robin and the Hatted Pigeons", 0, 200);
		Text(menu, "StartButton", "Start", 0, -100);
	}

	static void BuildGame() {
		EntityEngineLauncher launcher = new GameObject("Launcher").AddComponent<EntityEngineLauncher>();
		launcher.entityEnginePrefab = enginePrefab.GetComponent<EntityEngine>();
		launcher.initialService = gamePrefab.GetComponent<Game>();
	}

	static void BuildGameOver() {
		GameObject menu = new GameObject("Menu");
		GameOverMenu gameOver = menu.AddComponent<GameOverMenu>();
		gameOver.hatController = hatControllerPrefab.GetComponent<HatController>();
		// The labels stack down the screen in steps of 100, from y 300 to y -100.
		gameOver.moneyCollected = Text(menu, "MoneyCollected", "You got [money] Mulla! Highscore: [highscore]", 0, 300);
		gameOver.moneyTotal = Text(menu, "MoneyTotal", "Total: [money] Mulla", 0, 200);
		gameOver.bonusBuy = Text(menu, "BonusBuy", "Get [money] bonus Mulla!", 0, 100);
		gameOver.achievementLabel = Text(menu, "Achievements", "[unlocked] of [total] hats", 0, 0);
		gameOver.hatNameLabel = Text(menu, "HatName", "", 0, -100);
		// Two 200x200 pictures sit side by side at x -200 and x 200, below the labels.
		gameOver.collectionImage = Picture(menu, "Collection", "collection", -200, -250, 200, 200);
		gameOver.randomHatImage = Picture(menu, "RandomHat", "random hat", 200, -250, 200, 200);
		Text(menu, "RetryButton", "Retry", -200, -450);
		Text(menu, "BuyButton", "Buy", 200, -450);
	}

	static void MakePrefabs() {
		// The arguments are name, scale, kill coins, move speed, whether a pouch spawns, and hat
		// coins. For example, Crown has scale 0.4, gives 8 coins on a kill, moves at 2.5, spawns a
		// pouch and gives 3 hat coins. The hat controller and both waves share this one list.
		List<PidgeonConfig> hats = new List<PidgeonConfig> {
			Hat("Top", 0.3f, 5, 3f, true, 2),
			Hat("Cap", 0.25f, 3, 4f, false, 1),
			Hat("Crown", 0.4f, 8, 2.5f, true, 3)
		};

		hatControllerPrefab = Frames.Prefab("HatController");
		hatControllerPrefab.AddComponent<HatController>().allHats = hats;

		GameObject camera = Frames.Prefab("Camera");
		// The camera sits at z -10, in front of the sprites at z 0 and the world at z 1.
		camera.transform.position = new Vector3(0, 0, -10);
		CameraController cameraController = camera.AddComponent<CameraController>();
		cameraController.camera = camera.AddComponent<Camera>();
		cameraController.gameplayZoomLevel = 1;

		enginePrefab = Frames.Prefab("EntityEngine");
		// The engine's services are the camera controller, world, HUD and the same HatController
		// component that the game over menu references.
		enginePrefab.AddComponent<EntityEngine>().servicePrefabs = new List<Service> {
			cameraController, MakeWorld(), MakeHud(), hatControllerPrefab.GetComponent<HatController>()
		};

		// Robin and the pigeon share one blood prefab and one blood stream.
		BodyPart blood = MakeBodyPart<BodyPart>("Blood", "blood", bodyPartLayer);
		Transform bloodStream = Frames.Prefab("BloodStream").transform;
		bloodStream.gameObject.AddComponent<ParticleSystem>();

		gamePrefab = Frames.Prefab("Game");
		Game game = gamePrefab.AddComponent<Game>();
		game.robinPrefab = MakeRobin(blood, bloodStream);
		game.pidgeonUIPrefab = MakePidgeonUI();
		// One pigeon prefab and one body list are shared by both waves.
		NewPidgeon pidgeon = MakePidgeon(blood, bloodStream);
		List<BodyConfig> bodies = new List<BodyConfig> { Body("grey"), Body("brown") };

		RandomTimedWaveSpawner randomWave = Frames.Prefab("RandomWave").AddComponent<RandomTimedWaveSpawner>();
		randomWave.minSpawnDelay = 1f;
		randomWave.maxSpawnDelay = 2.5f;
		randomWave.maxSpawns = 8;
		SpeedyChainSpawner chainWave = Frames.Prefab("ChainWave").AddComponent<SpeedyChainSpawner>();
		chainWave.nPidgeons = 6;
		chainWave.spawnSpeed = 2;
		chainWave.checkPoints = new List<float> { 0.8f, 0.3f, 0.6f };
		// The shared fields are set through the WaveSpawner base type, so both spawner kinds get
		// the same pigeon, hats and bodies.
		foreach(WaveSpawner wave in new WaveSpawner[] { randomWave, chainWave }) {
			wave.pidgeonPrefab = pidgeon;
			wave.configs = hats;
			wave.bodyConfigs = bodies;
		}
		game.wavePrefabs = new List<WaveSpawner> { randomWave, chainWave };
	}

	static World MakeWorld() {
		GameObject root = Frames.Prefab("World");
		root.transform.position = new Vector3(0, -4.5f, 1);
		World world = root.AddComponent<World>();
		world.tileWidth = 2;
		world.nTiles = 10;
		world.backgroundWidth = 10;
		world.tilePrefab = Frames.Prefab("Tile").transform;
		Art(world.tilePrefab.gameObject, "grass");
		world.leftBackground = Art(Child(root, "LeftBackground"), "trees").transform;
		world.rightBackground = Art(Child(root, "RightBackground"), "trees").transform;
		// Child positions are local to the root, so the borders land at world x -15 and x 15, at y
		// -4.5.
		world.leftBorderPoint = Child(root, "LeftBorder", -15, 0).transform;
		world.gameplayEndPoint = Child(root, "GameplayEnd", 15, 0).transform;
		return world;
	}

	static UI MakeHud() {
		GameObject root = Frames.Prefab("HUD");
		UI ui = root.AddComponent<UI>();
		ui.mullaLabel = Text(root, "Mulla", "0 Mulla", -700, 480);
		ui.healthLabel = Text(root, "Health", "Health", 0, 480);
		// The three bars are centred on (0, 440), and each is 10 smaller in both width and height
		// than the one before: 1000x50, then 990x40, then 980x30.
		ui.healthContainer = Picture(root, "HealthContainer", null, 0, 440, 1000, 50);
		ui.healthBorder = Picture(root, "HealthBorder", null, 0, 440, 990, 40);
		ui.healthContent = Picture(root, "HealthContent", null, 0, 440, 980, 30);
		return ui;
	}

	static Robin MakeRobin(BodyPart blood, Transform bloodStream) {
		GameObject root = Frames.Prefab("Robin");
		root.transform.position = new Vector3(-6, 0, 0);
		Robin robin = root.AddComponent<Robin>();
		robin.body = Body(root, 0);
		// The box collider keeps its default size.
		root.AddComponent<BoxCollider2D>();
		robin.acceleration = 0.5f;
		robin.deceleration = 12;
		robin.maxSpeed = 6;
		robin.hitHealthSpeed = 1;
		robin.coinBonusMultiplier = 0.05f;
		robin.bowSounds = new List<AudioClip> { Sound("bow") };
		robin.chirpSound = Sound("chirp");
		robin.bloodPrefab = blood;
		robin.bloodyStreamPrefab = bloodStream;
		robin.flipContainer = Art(Child(root, "FlipContainer"), "robin").transform;
		robin.bow = Art(Child(root, "Bow", 0.3f, 0), "bow");

		GameObject arrowRoot = Frames.Prefab("Arrow");
		NewArrow arrow = arrowRoot.AddComponent<NewArrow>();
		// A gravity scale of 0.5 makes the arrow fall at half the normal rate.
		arrow.body = Body(arrowRoot, 0.5f);
		arrow.collider = arrowRoot.AddComponent<BoxCollider2D>();
		((BoxCollider2D)arrow.collider).size = new Vector2(0.8f, 0.15f);
		arrow.speed = 40;
		Art(arrowRoot, "arrow");
		// The arrow is its own prefab root, so Robin's recursive layer change below does not reach
		// it.
		arrowRoot.transform.ChangeLayersRecursively(arrowLayer);
		robin.arrowPrefab = arrow;

		// This runs last, after FlipContainer and Bow are made, so those children also end up on
		// Robin's layer.
		root.transform.ChangeLayersRecursively(robinLayer);
		return robin;
	}

	static NewPidgeon MakePidgeon(BodyPart blood, Transform bloodStream) {
		GameObject root = Frames.Prefab("Pidgeon");
		NewPidgeon pidgeon = root.AddComponent<NewPidgeon>();
		pidgeon.body = Body(root, 0);
		// The hierarchy is root, then ScaleContainer, then RotateContainer, then Model, and
		// HatBody hangs under Model.
		pidgeon.scaleContainer = Child(root, "ScaleContainer").transform;
		pidgeon.rotateContainer = Child(pidgeon.scaleContainer.gameObject, "RotateContainer").transform;
		GameObject model = Child(pidgeon.rotateContainer.gameObject, "Model");
		pidgeon.model = model.transform;
		// No sprite is set here, so the body renderer starts empty.
		pidgeon.bodySprite = Art(model, null);
		model.AddComponent<BoxCollider2D>().size = new Vector2(4, 3);
		GameObject hatBody = Child(model, "HatBody", 0.5f, 2);
		// The hat body has its own collider. NewArrow checks whether the hit collider's transform
		// is a child of hatBody to tell a hat hit from a body hit.
		hatBody.AddComponent<BoxCollider2D>().size = new Vector2(2, 1.5f);
		pidgeon.hatBody = hatBody.transform;
		pidgeon.hat = Art(Child(hatBody, "Hat"), null);
		pidgeon.pouchPosition = Child(model, "PouchPosition", 0, -2.5f).transform;
		pidgeon.poopPosition = Child(model, "PoopPosition", 0, -1).transform;
		pidgeon.dieSystem = Child(model, "DieSystem").AddComponent<ParticleSystem>();
		pidgeon.maxRotateAngle = 20;
		pidgeon.verticalThreshold = 1;
		pidgeon.rotateSpeed = 1;
		pidgeon.partPrefab = blood;
		pidgeon.bodyPartPrefabs = new List<BodyPart> { MakeBodyPart<BodyPart>("Gore", "gore", bodyPartLayer) };
		pidgeon.featherPrefabs = new List<BodyPart> { MakeBodyPart<BodyPart>("Feather", "feather", bodyPartLayer) };
		pidgeon.featherParticlePrefab = Frames.Prefab("Feathers").AddComponent<ParticleSystem>();
		pidgeon.nBodyPartsOnHit = 2;
		pidgeon.nFeathersOnHit = 3;
		pidgeon.bloodyStreamPrefab = bloodStream;
		pidgeon.impactSounds = new List<AudioClip> { Sound("impact 1"), Sound("impact 2") };
		// Coins go on the coin layer, which collides with Robin.
		pidgeon.coinPrefab = MakeBodyPart<Coin>("Coin", "coin", coinLayer);
		pidgeon.pouchPrefab = MakePouch(pidgeon.coinPrefab);
		pidgeon.hatPrefab = MakeHatCollection();
		pidgeon.poopPrefab = MakePoop();
		// This is set after HatBody is created, so the hat collider is also on the pigeon layer.
		root.transform.ChangeLayersRecursively(pidgeonLayer);
		return pidgeon;
	}

	static Pouch MakePouch(Coin coin) {
		GameObject root = Frames.Prefab("Pouch");
		Pouch pouch = root.AddComponent<Pouch>();
		pouch.body = Body(root, 1);
		// The body has gravity 1 but is kinematic, and its 8x8 collider starts disabled.
		pouch.body.isKinematic = true;
		pouch.collider = root.AddComponent<BoxCollider2D>();
		((BoxCollider2D)pouch.collider).size = new Vector2(8, 8);
		pouch.collider.enabled = false;
		pouch.joint = root.AddComponent<HingeJoint2D>();
		pouch.coinPrefab = coin;
		pouch.lives = 3;
		Art(root, "pouch");
		// The pouch is on the pigeon layer, so arrows can hit it.
		root.transform.ChangeLayersRecursively(pidgeonLayer);
		return pouch;
	}

	/// <summary>
	/// Blood, gore, feathers and coins: a falling body with its sprite in a scale container.
	/// </summary>
	static T MakeBodyPart<T>(string name, string sprite, int layer) where T : BodyPart {
		GameObject root = Frames.Prefab(name);
		T part = root.AddComponent<T>();
		part.rigidBody = Body(root, 1);
		root.AddComponent<CircleCollider2D>().radius = 0.25f;
		// The sprite child is named after the part, for example "CoinSprite", and it serves as the
		// scale container.
		part.scaleContainer = Art(Child(root, name + "Sprite"), sprite).transform;
		part.angleDeviance = 30;
		part.minSpeed = 3;
		part.maxSpeed = 6;
		part.minScale = 0.8f;
		part.maxScale = 1.2f;
		part.weight = 1;
		// The caller picks the layer: coins use the coin layer, and blood, gore and feathers use
		// the body-part layer.
		root.transform.ChangeLayersRecursively(layer);
		return part;
	}

	static HatCollection MakeHatCollection() {
		GameObject root = Frames.Prefab("HatCollection");
		HatCollection hat = root.AddComponent<HatCollection>();
		hat.spriteRenderer = Art(root, null);
		return hat;
	}

	static Poop MakePoop() {
		GameObject root = Frames.Prefab("Poop");
		Poop poop = root.AddComponent<Poop>();
		poop.renderer = Art(root, null);
		poop.sprites = new Sprite[] { Sprite("poop 1"), Sprite("poop 2") };
		// Only the rigidbody is needed here, so the returned body is not kept.
		Body(root, 1);
		root.AddComponent<CircleCollider2D>().radius = 0.15f;
		root.transform.ChangeLayersRecursively(poopLayer);
		return poop;
	}

	static PidgeonUI MakePidgeonUI() {
		GameObject root = Frames.Prefab("PidgeonUI");
		PidgeonUI ui = root.AddComponent<PidgeonUI>();
		ui.announcementTitles = new List<string> { "Round" };
		ui.titleLabel = Text(root, "Title", "Here they come!", 2880, 200).GetComponent<RectTransform>();
		ui.instructionLabel = Text(root, "Instruction", "Shoot their hats!", 2880, 100).GetComponent<RectTransform>();
		return ui;
	}

	static PidgeonConfig Hat(string name, float scale, int killCoins, float moveSpeed, bool pouch, int hatCoins) {
		// Each hat prefab is named after the hat with "Hat" appended, and its sprite is named "hat
		// " followed by the hat name, for example "hat Crown". Every hat gets the same vertical
		// speed of 2.
		PidgeonConfig config = Frames.Prefab(name + "Hat").AddComponent<PidgeonConfig>();
		config.name = name;
		config.sprite = Sprite("hat " + name);
		config.scale = scale;
		config.killCoinCount = killCoins;
		config.moveSpeed = moveSpeed;
		config.verticalSpeed = 2;
		config.spawnPouch = pouch;
		config.hatCoinCount = hatCoins;
		return config;
	}

	static BodyConfig Body(string name) {
		// This overload makes a BodyConfig holding the pigeon's body sprite. The Body(GameObject,
		// float) overload below adds a rigidbody instead.
		BodyConfig config = Frames.Prefab(name + "Body").AddComponent<BodyConfig>();
		config.bodySprite = Sprite("pidgeon " + name);
		return config;
	}

	static Rigidbody2D Body(GameObject gameObject, float gravityScale) {
		Rigidbody2D body = gameObject.AddComponent<Rigidbody2D>();
		body.gravityScale = gravityScale;
		return body;
	}

	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) {
		GameObject child = new GameObject(name);
		// Passing false keeps local coordinates, so the localPosition set next is measured from
		// the parent.
		child.transform.SetParent(parent.transform, false);
		child.transform.localPosition = new Vector3(x, y, 0);
		return child;
	}

	static SpriteRenderer Art(GameObject gameObject, string sprite) {
		SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();
		// A null name leaves the renderer empty without adding an entry to the sprite cache.
		renderer.sprite = sprite == null ? null : Sprite(sprite);
		return renderer;
	}

	static TextMeshProUGUI Text(GameObject parent, string name, string text, float x, float y) {
		TextMeshProUGUI label = Child(parent, name).AddComponent<TextMeshProUGUI>();
		label.text = text;
		label.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		return label;
	}

	static Image Picture(GameObject parent, string name, string sprite, float x, float y, float width, float height) {
		Image image = Child(parent, name).AddComponent<Image>();
		image.sprite = sprite == null ? null : Sprite(sprite);
		RectTransform rect = image.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x, y);
		rect.sizeDelta = new Vector2(width, height);
		return image;
	}

	static Sprite Sprite(string name) {
		if(!sprites.ContainsKey(name)) {
			// The first request for a name creates the sprite, and later requests return that same
			// instance.
			sprites[name] = new Sprite { name = name };
		}
		return sprites[name];
	}

	static AudioClip Sound(string name) {
		// There is no cache here, so "impact 1" requested twice gives two separate clips.
		return new AudioClip { name = name };
	}
}
