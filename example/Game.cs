// The start: does Unity's part. It lays out the scenes from our scripts as the editor would (art and
// sounds are blank placeholders named after their field), loads scene 0, reads the player's input from
// standard input, one command a line, runs frames and prints what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game {
	/// <summary>
	/// Prefs load before Start so the first scene sees stored values; the loop checks Engine.quit
	/// before each read, so input after a quitting frame is never read.
	/// </summary>
	public static void Main () {
		PlayerPrefs.Load("prefs.txt");
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Do(line);
	}

	/// <summary>
	/// Registers one builder per scene index, then loads the menu; tests call this before each case
	/// to start over from the menu.
	/// </summary>
	public static void Start () {
		Engine.scenes[0] = Menu;
		// All three levels share one layout; a level button with id n leads to scene n + 1, e.g.
		// Level2 (id 1) to scene 2, as LevelSelect checks.
		for (int id = 0; id < 3; id++) Engine.scenes[id + 1] = Level;
		Engine.Load(0);
	}

	/// <summary>
	/// A line that matches no command, or names an object that is not found, is echoed as "skipped:
	/// ..."; a blank line prints nothing.
	/// </summary>
	public static void Do (string line) {
		// Splitting into at most two parts keeps spaces in the argument, so "click Main Camera"
		// looks up "Main Camera"; Trim drops stray whitespace first.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		GameObject target = GameObject.Find(arg);
		int n;
		KeyCode key;
		if (words[0] == "frames" && int.TryParse(arg, out n)) {
			// Stops early when a frame sets Engine.quit.
			for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
		} else if (words[0] == "touch" && target != null) {
			// Only puts a finger down; the level's EasyTouch component reports it on later frames,
			// so a frames command must follow.
			EasyTouch.Touch(target);
		} else if (words[0] == "release") {
			EasyTouch.Release();
		} else if (words[0] == "click" && target != null) {
			// Runs at once with no frame, so SoundButton can check the result straight after a
			// click.
			target.SendMessage("OnClick");
		} else if (words[0] == "key" && Enum.TryParse(arg, out key)) {
			// No frame runs here; tests follow a key with "frames 1".
			Engine.keys.Add(key);
		} else if (words[0] == "show") {
			Show();
		} else if (words[0] != "") {
			Console.WriteLine("skipped: " + line);
		}
	}

	static void Show () {
		Console.WriteLine("scene " + Application.loadedLevel + ", time scale " + Time.timeScale);
		GameObject player = GameObject.Find("Player");
		if (player != null) {
			PlayerController pc = player.GetComponent<PlayerController>();
			// isWin is non-public, hence reflection; if the field is renamed, GetField returns
			// null and this line throws.
			bool won = (bool)typeof(PlayerController).GetField("isWin", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pc);
			Console.WriteLine("player " + (pc.statePlayer == PlayerController.StatePlayer.LargePlayer ? "large" : "small") + (pc.isDead ? ", dead" : "") + (won ? ", won" : ""));
		}
		// Objects taken out by Prefab are not in Engine.objects and never appear here.
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
			string s = "";
			if (o.renderer != null) {
				Material m = o.renderer.material;
				Vector2 offset = m.GetTextureOffset("_MainTex");
				s += " texture " + (m.mainTexture != null ? m.mainTexture.name : "-");
				// Only x is shown, to three decimals: 0.12345 prints as 0.123.
				if (offset.x != 0) s += " offset " + offset.x.ToString("0.000");
				if (m.mainTextureScale.x != 1) s += " tiled " + m.mainTextureScale.x + "x" + m.mainTextureScale.y;
			}
			// The sign of the x scale is the facing, so a player facing left prints "scale -0.5".
			if (o.transform.localScale.x != 1) s += " scale " + o.transform.localScale.x;
			if (o.GetComponent<UILabel>() != null) s += " label \"" + o.GetComponent<UILabel>().text + "\"";
			if (o.GetComponent<UISprite>() != null) s += " sprite " + o.GetComponent<UISprite>().spriteName;
			if (o.animation != null && o.animation.played != null) s += " playing " + o.animation.played;
			if (o.GetComponent<AudioListener>() != null) s += " listener " + (o.GetComponent<AudioListener>().enabled ? "on" : "off");
			if (s != "") Console.WriteLine("  " + (o.transform.parent != null ? o.transform.parent.gameObject.name + "/" : "") + o.name + " " + o.transform.position + s);
		}
	}

	/// <summary>
	/// The parent is set before the position, so x and y are local to it; z is always 0.
	/// </summary>
	static GameObject Obj (string name, float x, float y, GameObject parent = null, string tag = "Untagged") {
		GameObject o = new GameObject(name);
		o.tag = tag;
		if (parent != null) o.transform.parent = parent.transform;
		o.transform.localPosition = new Vector3(x, y);
		return o;
	}

	// Adds a component; its art and sound fields get blank placeholders named after the field.
	static T Add<T> (GameObject o) where T : Component, new() {
		T c = o.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields()) {
			if (f.FieldType == typeof(Texture2D)) f.SetValue(c, new Texture2D(f.Name));
			// Arrays always get three placeholders named after the field, e.g. runTex0 to runTex2,
			// which is why tests match textures with StartsWith.
			if (f.FieldType == typeof(Texture2D[])) f.SetValue(c, Enumerable.Range(0, 3).Select(i => new Texture2D(f.Name + i)).ToArray());
			if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip(f.Name));
		}
		return c;
	}

	/// <summary>
	/// The Renderer gives the object a material for Show and for the tests' Tex helper.
	/// </summary>
	static GameObject Shown (string name, float x, float y, string tag = "Untagged") {
		GameObject o = Obj(name, x, y, null, tag);
		o.AddComponent<Renderer>();
		return o;
	}

	/// <summary>
	/// Depth is always 1; false is passed for Ground, GroundEnd, Ledge and Platform, true for every
	/// other box.
	/// </summary>
	static GameObject Box (GameObject o, float width, float height, bool trigger) {
		BoxCollider b = o.AddComponent<BoxCollider>();
		b.size = new Vector3(width, height, 1);
		b.isTrigger = trigger;
		return o;
	}

	/// <summary>
	/// The sprite's name is also its spriteName; shown false starts it inactive, as for the
	/// end-of-level buttons and the stars.
	/// </summary>
	static GameObject Sprite (string name, GameObject parent, bool shown = true) {
		GameObject o = Obj(name, 0, 0, parent);
		Add<UISprite>(o).spriteName = name;
		o.SetActive(shown);
		return o;
	}

	/// <summary>
	/// Once out of Engine.objects, the object lives on only as a template in the field it is stored
	/// in.
	/// </summary>
	static GameObject Prefab (GameObject o) {
		Engine.objects.Remove(o);
		return o;
	}

	static void Menu () {
		Add<GameManager>(Obj("GameManager", 0, 0));
		GameObject levels = Obj("Levels", 0, 0);
		Add<Animation>(levels);
		for (int id = 0; id < 3; id++) {
			GameObject button = Obj("Level" + (id + 1), (id + 1) * 10, 0, levels);
			Add<ChooseLevel>(button).id = id;
			Add<UILabel>(Obj("Label", 0, 0, button));
			// Level1 gets no lock, so a fresh menu shows two Locked sprites (LevelSelect counts
			// them).
			if (id > 0) {
				LockScript lockScript = Add<LockScript>(button);
				lockScript.id = id;
				lockScript.lockObj = Obj("Lock", 0, 0, button);
				lockScript.unLockObj = Obj("UnLock", 0, 0, button);
				Sprite("Locked", lockScript.lockObj);
				Sprite("Open", lockScript.unLockObj);
			}
		}
		ChooseLevel world1 = Add<ChooseLevel>(Sprite("World1", null));
		ChooseLevel world2 = Add<ChooseLevel>(Sprite("World2", null));
		world1.state = ChooseLevel.State.world1;
		world2.state = ChooseLevel.State.world2;
		world1.Obj = world2.Obj = levels;
		world1.ButtonObj = world2.gameObject;
		world2.ButtonObj = world1.gameObject;
	}

	/// <summary>
	/// Positions are tuned to a walk of 0.4 units a frame (Walk expects 4 in 10): 60 frames right
	/// reach the mushroom at x 24, and 120 pass the flag at 45.
	/// </summary>
	static void Level () {
		Physics.IgnoreLayerCollision(10, 0);
		Add<EasyTouch>(Obj("EasyTouch", 0, 0));
		// At y 3 with a 6-high controller, the player's feet sit at y 0, the top of Ground.
		GameObject player = Shown("Player", 0, 3, "Player");
		player.transform.localScale = new Vector3(0.5f, 1, 1);
		Add<CharacterController>(player).size = new Vector3(3, 6, 1);
		PlayerController pc = Add<PlayerController>(player);
		pc.statePlayer = PlayerController.StatePlayer.SmallPlayer;
		Add<PlayerManager>(player);
		Add<AudioSource>(player);
		Box(Obj("Foot", 0, -3, player, "Foot"), 2, 2, true);
		Box(Obj("Body", 0, 0, player, "Body"), 4, 6, true);
		pc.posShot = Obj("posShot", 4, 0, player).transform;
		pc.smokeParticle = Prefab(Shown("Smoke", 0, 0));
		Add<ParticleScript>(pc.smokeParticle);
		pc.bullet = Prefab(Box(Shown("Bullet", 0, 0, "Bullet"), 1, 1, true));
		Add<Rigidbody>(pc.bullet);
		Add<BulletScript>(pc.bullet);

		pc.Hud = Obj("Hud", 0, 0);
		// Each label is named after its State value, which is how tests find "Life", "Coin" and
		// "TimeLife".
		foreach (GUIManager.State state in Enum.GetValues(typeof(GUIManager.State))) {
			GameObject label = Obj(state.ToString(), 0, 0, pc.Hud);
			Add<UILabel>(label);
			Add<GUIManager>(label).state = state;
		}
		foreach (string name in new[] { "ButtonLeft", "ButtonRight", "ButtonJump", "ButtonShot" }) Sprite(name, pc.Hud);
		pc.TryAgain = Obj("TryAgain", 0, 0);
		Add<ButtonScript>(Sprite("CloseOnTryAgain", pc.TryAgain)).state = ButtonScript.State.CloseOnTryAgain;
		pc.complete = Obj("Complete", 0, 0);
		foreach (ButtonScript.State state in new[] { ButtonScript.State.Next, ButtonScript.State.Restart, ButtonScript.State.Menu, ButtonScript.State.Quit }) {
			Add<ButtonScript>(Sprite(state.ToString(), pc.complete, false)).state = state;
		}
		pc.star1 = Obj("star1", 0, 0);
		pc.star2 = Obj("star2", 0, 0);
		pc.star3 = Obj("star3", 0, 0);
		foreach (GameObject star in new[] { pc.star1, pc.star2, pc.star3 }) Sprite(star.name + "Stars", star, false);

		GameObject cam = Obj("Main Camera", 0, 10);
		Add<CameraTarget>(cam).target = player.transform;
		Add<AudioListener>(cam);
		ButtonScript sound = Add<ButtonScript>(Obj("Sound", 0, 0));
		sound.mainCam = cam;
		Sprite("Button_Sound", sound.gameObject);
		Add<LayerScript>(Shown("Background", 0, 10));
		Add<CloudScript>(Shown("Cloud", 20, 30));
		// Ground spans x -245 to 55 and GroundEnd 69 to 205, both topped at y 0; running right for
		// 170 frames (x 68) drops the player into the gap.
		GroundScript ground = Add<GroundScript>(Box(Shown("Ground", -95, -50), 300, 100, false));
		ground.uTex = 30;
		ground.vTex = 1;
		ground = Add<GroundScript>(Box(Shown("GroundEnd", 137, -50), 136, 100, false));
		ground.uTex = 14;
		ground.vTex = 1;

		GameObject coinParticle = Prefab(Shown("CoinParticle", 0, 0));
		Add<ParticleScript>(coinParticle);
		// Built in this order, the coin at x 150 is the last GoldCoin in Engine.objects, the one
		// Coins inspects.
		foreach (float x in new[] { 12f, 150f }) {
			Add<CoinAnimate>(Box(Shown("GoldCoin", x, 3), 2, 2, true)).coinParticle = coinParticle;
		}
		Add<CoinScript>(Shown("PopCoin", 6, 12)).coinParticle = coinParticle;
		Add<MushRoomScript>(Box(Shown("MushRoom", 24, 3, "MushRoom"), 2, 2, true));

		GameObject shell = Prefab(Box(Shown("Shell", 0, 0), 3, 3, true));
		Add<Rigidbody>(shell);
		Add<ShellScript>(shell);
		float[] homes = { -30, -80, -130, -180, 33 };
		for (int i = 0; i < homes.Length; i++) {
			// The first four kinds come from their enum index; the fifth reuses Gian under the
			// name BrickGian.
			Ocsen.NameState kind = i < 4 ? (Ocsen.NameState)i : Ocsen.NameState.Gian;
			// E.g. for i 4, y 43 rests a 4-high box on the Ledge, whose top is at 41; ChuonChuon
			// starts at 12 and the rest at 2.
			float y = kind == Ocsen.NameState.ChuonChuon ? 12 : i == 4 ? 43 : 2;
			Ocsen enemy = Add<Ocsen>(Box(Shown(i < 4 ? kind.ToString() : "BrickGian", homes[i], y, "Enemy"), 4, 4, true));
			enemy.nameState = kind;
			// Home is unparented, so it stays where the enemy started; OcSen's home at -30 is the
			// middle of its patrol in EnemiesPatrol.
			enemy.homePosition = Obj("Home", homes[i], y).transform;
			enemy.shell = shell.transform;
			Add<CharacterController>(enemy.gameObject).size = new Vector3(3, 4, 1);
		}
		Box(Obj("Ledge", 30, 40), 20, 2, false);
		Box(Shown("Brick", 25, 43, "Brick"), 2, 4, true);

		// Checkpoint expects setX 45, the flag's x rather than the player's.
		FlagScript flag = Add<FlagScript>(Box(Obj("Flag", 45, 3), 2, 6, true));
		GameObject cloth = Obj("FlagCloth", 0, 2, flag.gameObject);
		Add<Animation>(cloth);
		Add<Renderer>(cloth);
		Add<FlagChildScript>(cloth);
		// The platform sits in the gap with its top at y 0; walking right for 150 frames (x 60)
		// puts the player on it.
		FlyingPlatform platform = Add<FlyingPlatform>(Box(Shown("Platform", 62, -1), 4, 2, false));
		platform.homePosition = Obj("PlatformHome", 62, -1);
		platform.range = 5;
		platform.speed = 100;
		platform.isHorizontal = true;
		platform.state = FlyingPlatform.State.moveRight;
		Box(Shown("House", 100, 5, "House"), 6, 10, true);
		Add<CactapusScript>(Box(Shown("Cactapus", 115, 3, "Enemy"), 2, 6, true));
		Add<WorldScript>(Obj("World", 0, 0));
	}
}
