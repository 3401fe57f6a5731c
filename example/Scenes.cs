// The scenes and prefabs that the engine's editor would hold: every object, tag, component and
// public field that the scripts look up or read. Art is blank: sprites and clips are empty
// placeholders, and the story texts are short placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes in code. Host runs each builder with building set, so every Awake waits
/// until the whole scene exists and any script can look up any object.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Host.load calls these builders by name. A name that is not registered here makes it throw
	/// ArgumentException.
	/// </summary>
	public static void Register() {
		Host.RegisterScene("Title", TitleScene);
		Host.RegisterScene("Main", MainScene);
		Host.RegisterScene("Battle", BattleScene);
	}

	/// <summary>
	/// The parent is set before the position, so x and y are local to the parent when one is given.
	/// The Vector2 becomes a position with z = 0.
	/// </summary>
	static GameObject make(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged") {
		GameObject g = new GameObject(name);
		g.tag = tag;
		if (parent != null) g.transform.SetParent(parent);
		g.transform.localPosition = new Vector2(x, y);
		return g;
	}

	/// <summary>
	/// Returns the new component rather than its object, so a caller can set its fields at once or
	/// store it straight into a script's field.
	/// </summary>
	static T with<T>(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged") where T : Component, new() {
		return make(name, x, y, parent, tag).AddComponent<T>();
	}

	/// <summary>
	/// Each call makes a separate Sprite that carries the object's name.
	/// </summary>
	static GameObject sprite(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged") {
		GameObject g = make(name, x, y, parent, tag);
		g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return g;
	}

	/// <summary>
	/// Calls one for 0 to count - 1 in that order, so the objects it creates are made in index
	/// order. A count of 0 gives an empty array.
	/// </summary>
	static T[] many<T>(int count, System.Func<int, T> one) {
		T[] all = new T[count];
		for (int i = 0; i < count; i++) all[i] = one(i);
		return all;
	}

	/// <summary>
	/// Names run name0, name1 and so on: sprites("back", 2) gives back0 and back1.
	/// </summary>
	static Sprite[] sprites(string name, int count) { return many(count, i => new Sprite { name = name + i }); }
	static AudioClip[] clips(string name, int count) { return many(count, i => new AudioClip { name = name + i }); }

	// What every scene holds: the camera and the quit panel; and Title's two prefabs.
	static void common() {
		with<Camera>("Main Camera", 0, 0, null, "MainCamera");
		with<quitAlert>("quit", 0, -1000, null, "quit");
		// RegisterPrefab takes the object out of the scene, so it remains only as a template that
		// Resources finds under the path.
		Host.RegisterPrefab(sprite("sikaku"), "Prefabs/sikaku");
		GameObject cloud = sprite("cloud", 0, 0, null, "cloud");
		// The mover is added before registering, so every copy carries one. RegisterPrefab drops
		// the template's own mover from the awake and start queues, so only the copies run it.
		cloud.AddComponent<solidMove>();
		Host.RegisterPrefab(cloud, "Prefabs/cloud/cloud");
	}

	static void TitleScene() {
		common();
		GameObject title = make("title");
		titleScript ts = title.AddComponent<titleScript>();
		// scenarioScript must share this object with titleScript, because it reaches titleScript
		// through GetComponent.
		scenarioScript story = title.AddComponent<scenarioScript>();
		Transform canvas = make("canvas").AddComponent<RectTransform>();
		ts.allGroup = make("allGroup");
		ts.allCanvasGroup = make("allCanvasGroup", 0, 0, canvas);
		// Wheel i sits at x = -2 + 4i, so the two wheels are at -2 and 2, both at y = -3 under
		// allGroup.
		ts.wheel = many(2, i => sprite("wheel" + i, -2 + 4 * i, -3, ts.allGroup.transform));
		ts.bgm = with<AudioSource>("bgm");
		ts.bgmArray = clips("bgm", 2);
		ts.moneyText = with<Text>("money", 0, 0, canvas);
		ts.moneyIcon = make("moneyIcon", 0, 0, canvas);
		ts.playButton = make("playButton", 0, 0, canvas);
		ts.rewardButton = make("rewardButton", 0, 0, canvas);
		ts.meter = make("meter", 0, 0, canvas);
		ts.meterText = with<Text>("meterText", 0, 0, ts.meter.transform);
		ts.startIcon = make("startIcon", 0, 0, ts.meter.transform);
		ts.rewordIcon = make("rewordIcon", 0, 0, ts.meter.transform);
		ts.circles = many(2, i => with<Image>("circle" + i, 0, 0, ts.meter.transform).gameObject);
		// Pieces step 1.5 apart from x = -4.5, so piece 6 sits at -4.5 + 9 = 4.5.
		ts.kakeraGroup = many(7, i => sprite("kakera" + i, -4.5f + 1.5f * i, 1));
		// Brain i is a child of piece i, so kakeraGroup has to be filled first. The two arrays
		// stay matched by index.
		ts.brainGroup = many(7, i => sprite("brain" + i, 0, 0.5f, ts.kakeraGroup[i].transform, "brain"));
		// The number texts go into no field. Only their tag or their place under each piece
		// reaches them.
		many(7, i => with<Text>("kakeraNumber" + i, 0, -0.8f, ts.kakeraGroup[i].transform, "kakeraNumber"));
		ts.touchBlock = make("touchBlock", 0, 0, canvas);
		ts.shopBackButton = make("shopBackButton", 0, 0, canvas);
		Transform shop = make("shop", 0, 0, canvas).transform;
		// Shop row i sits at y = -60i, so row 9 is at -540. Index i of each of the four ten-long
		// arrays lies on the same row.
		ts.itemPriceText = many(10, i => with<Text>("price" + i, 0, -60 * i, shop));
		ts.beforeLevelText = many(10, i => with<Text>("nextLevel" + i, 0, -60 * i, shop));
		ts.afterLevelText = many(10, i => with<Text>("level" + i, 0, -60 * i, shop));
		ts.priceIcon = many(10, i => with<Image>("priceIcon" + i, 0, -60 * i, shop));
		story.scenarioText = with<Text>("story", 0, 0, canvas);
		// Seven texts, story 0 to story 6. scenarioScript.start indexes them directly, so a number
		// past 6 throws.
		story.scenarioTexts = many(7, i => "story " + i);
		sprite("Robot", 0, -1.5f, ts.allGroup.transform, "Robot");
		make("Back", 0, 0, ts.allGroup.transform, "Back");
		// A completed purchase sets chargeless and calls itemSetup through this reference, so it
		// must be set here.
		with<Purchaser>("purchaser", 0, 0, null, "purchaser").title = ts;
		with<AudioSource>("buySound", 0, 0, null, "Target");
	}

	static void MainScene() {
		common();
		Host.RegisterPrefab(sprite("digItem", 0, 0, null, "digItem"), "Prefabs/digItem");
		Host.RegisterPrefab(sprite("plant"), "Prefabs/plant");
		GameObject man = sprite("man");
		man.AddComponent<Rigidbody2D>().gravityScale = 0;
		Host.RegisterPrefab(man, "Prefabs/man");
		GameObject building = sprite("tokai", 0, 1);
		building.AddComponent<solidMove>();
		Host.RegisterPrefab(building, "Prefabs/tokai/tokai");
		// The tile comes in at x = 12, so that its 4th step of -3 brings it under the arm at x = 0.
		GameObject dig = sprite("dig", 12, -4, null, "Dig");
		objectScript tile = dig.AddComponent<objectScript>();
		// The arrow is a child of the tile, so Instantiate gives each copy its own arrow and
		// points that copy's arrow field at it.
		tile.arrow = sprite("arrow", 0, 0.5f, dig.transform);
		// Registered with no path, the tile template is reached only through stage.dig, not
		// through Resources.
		Host.RegisterPrefab(dig);

		Transform canvas = make("canvas").AddComponent<RectTransform>();
		GameObject robot = sprite("robot", -4.05f, -0.77f, null, "Robot");
		robotScript rs = robot.AddComponent<robotScript>();
		rs.armFront = sprite("armFront", 0.54f, 1.5f, robot.transform, "HandFront");
		rs.armCircle = sprite("armCircle", -0.59f, 4.44f, robot.transform);
		rs.backSprite = sprites("back", 2);
		rs.meter = make("meter", 0, 0, canvas);
		rs.meterText = with<Text>("meterText", 0, 0, rs.meter.transform);
		rs.circles = many(2, i => with<Image>("circle" + i, 0, 0, rs.meter.transform).gameObject);
		rs.se = with<AudioSource>("se");
		rs.bgm = with<AudioSource>("bgm");
		rs.clips = clips("se", 2);
		// The three texts stack 60 apart: digCount at 0, plantCount at -60 and humanCount at -120.
		rs.txt = many(3, i => with<Text>(new[] { "digCount", "plantCount", "humanCount" }[i], 0, -60 * i, canvas));
		rs.sePlayers = many(3, i => with<AudioSource>("sePlayer" + i));
		rs.seClips = clips("get", 2);

		GameObject stageObject = make("Stage", 0, 0, null, "Stage");
		stageScript stage = stageObject.AddComponent<stageScript>();
		stage.colorArray = new int[] { 255, 255, 255, 230, 200, 120, 200, 90, 60, 120, 200, 90, 90, 160, 220, 220, 120, 200, 250, 210, 60, 160, 160, 160, 80, 60, 40 };
		// Twenty-one sprites, item0 to item20.
		stage.digItemSprite = sprites("item", 21);
		stage.maneyText = with<Text>("money", 0, 0, canvas);
		// stage.dig holds the template that was taken out of the scene, not a live tile.
		stage.dig = dig;
		make("digParent", 0, 0, null, "digParent");
		// The tutorial panel starts at y = -1100 under the canvas, with its arrow and point as
		// children.
		GameObject tutorial = make("tutorial", 0, -1100, canvas, "tutorial");
		sprite("arrow", 0, 0, tutorial.transform);
		sprite("point", 0, 0, tutorial.transform);
		// Two backgrounds share the tag Back, and the second sits 5 below the first.
		sprite("back0", 0, 0, null, "Back");
		sprite("back1", 0, -5, null, "Back");
	}

	/// <summary>
	/// Builds a Slider at full value with a Fill Area child that holds the Fill image. The creature
	/// uses one directly, and the machines use a registered one as their meter template.
	/// </summary>
	static GameObject lifeMeter(string name, Transform parent = null) {
		GameObject meter = make(name, 0, 0, parent);
		meter.AddComponent<RectTransform>();
		meter.AddComponent<Slider>().value = 1;
		GameObject area = make("Fill Area", 0, 0, meter.transform);
		with<Image>("Fill", 0, 0, area.transform);
		return meter;
	}

	/// <summary>
	/// Adds a circle collider of that radius and registers the object with no path. It returns the
	/// object, so the result can go straight into the stage's arrays.
	/// </summary>
	static GameObject machine(GameObject prefab, float radius) {
		prefab.AddComponent<CircleCollider2D>().radius = radius;
		return Host.RegisterPrefab(prefab);
	}

	static void BattleScene() {
		common();
		// The creature comes first: the machines' and the stage's Starts read what its Start parses.
		GameObject bokuObject = sprite("boku", 14.2f, -0.5f, null, "player");
		// The negative x scale mirrors the creature, and its size is 1.24 on both axes.
		bokuObject.transform.localScale = new Vector3(-1.24f, 1.24f, 1);
		bokuScript boku = bokuObject.AddComponent<bokuScript>();
		Transform canvas = make("canvas", 0, 0, null, "canvas").AddComponent<RectTransform>();
		// The cast holds because canvas came from AddComponent<RectTransform>.
		boku.canvasRect = (RectTransform)canvas;
		GameObject attack = make("attack", 0.5f, 1, bokuObject.transform);
		boku.attack = attack.AddComponent<ParticleSystem>();
		boku.attack.startSpeed = 8;
		boku.attack.angle = 6;
		// attackScript sits on the particle system's own object, which is where its particle
		// collisions are reported.
		attack.AddComponent<attackScript>();
		make("eyeball13", 0.3f, 1.2f, bokuObject.transform).AddComponent<eyeScript>();
		boku.lifeMeter = lifeMeter("lifeMeter", canvas).GetComponent<Slider>();
		boku.endGroup = make("endGroup", 0, -1000, canvas);
		boku.sePlayer = with<AudioSource>("sePlayer");
		boku.humanText = with<Text>("humanText", 0, 0, boku.endGroup.transform);
		boku.selectGroup = make("selectGroup", 660, 0, canvas);
		boku.money = many(2, i => make("money" + i, 0, 0, boku.endGroup.transform));
		// Text 0, money, sits under money0, and text 1, moneyGet, sits under money1.
		boku.moneyText = many(2, i => with<Text>(i == 0 ? "money" : "moneyGet", 0, 0, boku.money[i].transform));
		boku.bgm = with<AudioSource>("bgm");
		// Tints run from white toward red. Colour i has green and blue of 1 - i/8, so colour 7 is
		// (1, 0.125, 0.125, 1).
		boku.bokuColor = many(8, i => new Color(1, 1 - i / 8f, 1 - i / 8f, 1));
		boku.machineCount = many(4, i => with<Text>(new[] { "fighterCount", "tankCount", "drillCount", "heriCount" }[i], 0, 0, canvas));
		boku.lifeText = many(3, i => with<Text>(new[] { "maxLife", "life", "damage" }[i], 0, 0, canvas));
		boku.robotIcon = many(2, i => make("robotIcon" + i, 0, 0, canvas));
		boku.upperGroup = make("upperGroup", 0, 0.5f, bokuObject.transform);
		boku.lowerGroup = make("lowerGroup", 0, -0.5f, bokuObject.transform);
		boku.eyeGroup = make("eyeGroup", 0, 1, bokuObject.transform);

		// Registered with no path, so the machines reach this meter only through their
		// lifeMeterPrefab field.
		GameObject meterPrefab = Host.RegisterPrefab(lifeMeter("machineLife"));
		GameObject missile = sprite("missile");
		missile.AddComponent<missileScript>().smoke = new Sprite { name = "smoke" };
		Host.RegisterPrefab(missile);
		// i takes 4 and then 6, making missile4 and missile6 at Prefabs/enemy/missile4 and
		// Prefabs/enemy/missile6.
		for (int i = 4; i <= 6; i += 2) {
			GameObject strike = sprite("missile" + i, 0, 0, null, "missile");
			strike.AddComponent<missileScript>().smoke = new Sprite { name = "smoke" };
			Host.RegisterPrefab(strike, "Prefabs/enemy/missile" + i);
		}
		// The machines are built in the scene and later taken out by RegisterPrefab. It also drops
		// their scripts from the awake and start queues, so only their copies ever run.
		GameObject fighter = sprite("fighter", -11, 5, null, "fighter");
		fighterScript fs = fighter.AddComponent<fighterScript>();
		fs.missilePrefab = missile; fs.lifeMeterPrefab = meterPrefab; fs.cloud = new Sprite { name = "cloud" };
		GameObject tank = sprite("tank", -11, -2.5f, null, "tank");
		tankScript ks = tank.AddComponent<tankScript>();
		ks.missilePrefab = missile; ks.lifeMeterPrefab = meterPrefab; ks.cloud = new Sprite { name = "cloud" };
		GameObject bomb = sprite("bomb", -10, 5);
		bomb.AddComponent<bombScript>().smoke = new Sprite { name = "smoke" };
		GameObject drill = sprite("drillRobot", -11, -0.16f);
		drillRobotScript ds = drill.AddComponent<drillRobotScript>();
		ds.drill = sprite("drill", 0, 0, drill.transform); ds.lifeMeterPrefab = meterPrefab; ds.cloud = new Sprite { name = "cloud" };
		GameObject heri = sprite("heriRobot", -11, 3);
		heriRobotScript hs = heri.AddComponent<heriRobotScript>();
		hs.wing = sprite("wing", 0, 0.5f, heri.transform); hs.missilePrefab = missile; hs.lifeMeterPrefab = meterPrefab; hs.cloud = new Sprite { name = "cloud" };

		stageBuild stage = make("Back", 0, 0, null, "Back").AddComponent<stageBuild>();
		// Enemies come in the order fighter, tank, bomb, and robots in the order drill, heri. Only
		// the bomb is registered without a collider.
		stage.enemyPrefabs = new[] { machine(fighter, 0.8f), machine(tank, 0.8f), Host.RegisterPrefab(bomb) };
		stage.robotPrefabs = new[] { machine(drill, 0.8f), machine(heri, 0.8f) };
		stage.explosionSprite = sprites("explosion", 2);
		// These two panels go into no field, so only their tags and names reach them.
		make("FirstPanel", 0, 0, canvas, "FirstPanel");
		make("Respawn", 0, 1000, canvas, "Respawn");
	}
}
