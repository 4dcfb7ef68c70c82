// One test for each job of the game, through the scenes that example/ registers, driven with the
// example's own commands; then the rules and branches those jobs rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every case shares static state (Console, PlayerPrefs, Time.timeScale, Engine and EasyTouch's
/// fingers), hence the constructor's reset and the assembly-wide ban on parallel runs.
/// </summary>
public class JobTests {
	/// <summary>
	/// Each script ends with ";" so scripts can be concatenated; the empty piece this leaves at the
	/// end is ignored by Game.Do.
	/// </summary>
	const string Level = "click Level1;frames 3;";
	/// <summary>
	/// Sixty frames right at 0.4 a frame bring the player to the mushroom at x 24.
	/// </summary>
	const string ToMushroom = "touch ButtonRight;frames 60;release;frames 2;";
	const string ToHouse = "touch ButtonRight;frames 120;touch ButtonJump;frames 200;release;";
	const string StompOcSen = "touch ButtonLeft;frames 45;touch ButtonJump;frames 40;release;frames 20;";
	/// <summary>
	/// Forty-five frames left (x -18) and a wait end with the small player dead, as Death checks.
	/// </summary>
	const string Die = "touch ButtonLeft;frames 45;release;frames 40;";
	StringWriter output = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance per test, so this reset runs before each case.
	/// </summary>
	public JobTests () {
		Console.SetOut(output);
		PlayerPrefs.Load(null);
		Time.timeScale = 1;
		Engine.quit = false;
		EasyTouch.Release();
		// Release marks every finger lifted and this single Update removes them, so no finger
		// survives from an earlier test.
		new GameObject("EasyTouch").AddComponent<EasyTouch>().SendMessage("Update");
		Game.Start();
	}

	void Play (string commands) {
		// Each piece goes through Game.Do exactly like a line from standard input.
		foreach (string command in commands.Split(';')) Game.Do(command);
	}

	/// <summary>
	/// Lines are trimmed before comparing, so indented output still matches.
	/// </summary>
	int Count (string text) { return output.ToString().Split('\n').Count(l => l.Trim() == text); }
	static GameObject Find (string name) { return GameObject.Find(name); }
	/// <summary>
	/// Looked up on each use, so it always follows the player of the current scene.
	/// </summary>
	static PlayerController Pc { get { return Find("Player").GetComponent<PlayerController>(); } }
	static Vector3 At (string name) { return Find(name).transform.position; }
	static string Tex (string name) { return Find(name).renderer.material.mainTexture.name; }
	static string Label (string name) { return Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void Walk () {
		Play(Level + "touch ButtonLeft;frames 1");
		// x is taken after one frame so the touch has registered; ten more frames move the player
		// 4 units, 0.4 a frame.
		float x = At("Player").x;
		Play("frames 10");
		Assert.Equal(x - 4, At("Player").x, 3);
		Assert.Equal(-0.5f, Find("Player").transform.localScale.x);
		Assert.StartsWith("runTex", Tex("Player"));
		Play("release;frames 6");
		// Six frames after release, the player has not drifted.
		Assert.Equal(x - 4, At("Player").x, 3);
		Assert.Equal("idleTex", Tex("Player"));
	}

	[Fact]
	public void Jump () {
		Play(Level + "touch ButtonJump;frames 10");
		Assert.Equal(1, Count("sound jumpClip"));
		Assert.Equal("jumpTex", Tex("Player"));
		Assert.StartsWith("animateTex", Tex("Smoke"));
		Assert.True(At("Player").y > 6);
		// A second finger on the jump button plus 60 frames bring no second jump sound; the player
		// is back at y 3 and the smoke is gone.
		Play("touch ButtonJump;frames 60");
		Assert.Equal(1, Count("sound jumpClip"));
		Assert.Equal(3, At("Player").y, 3);
		Assert.Null(Find("Smoke"));
	}

	[Fact]
	public void Mushroom () {
		Play(Level + ToMushroom);
		Assert.Equal(PlayerController.StatePlayer.LargePlayer, Pc.statePlayer);
		Assert.Equal(1, Count("sound powerUp"));
		Assert.Equal("idleTexMushroom", Tex("Player"));
		Assert.Null(Find("MushRoom"));
	}

	[Fact]
	public void Shoot () {
		Play(Level + ToMushroom + "touch ButtonShot;frames 2;release");
		Assert.Equal(1, Count("sound shoot"));
		// After ToMushroom the player faces right, so the shot appears ahead of him.
		Assert.True(At("Bullet").x > At("Player").x);
		Play("frames 150");
		Assert.Null(Find("Cactapus"));
	}

	[Fact]
	public void SmallPlayerCannotShootAndShotsFollowFacing () {
		Play(Level + "touch ButtonShot;frames 2;release");
		Assert.Null(Find("Bullet"));
		// Twenty frames left turn the player around, and the next shot goes left.
		Play(ToMushroom + "touch ButtonLeft;frames 20;release;touch ButtonShot;frames 2;release");
		Assert.True(At("Bullet").x < At("Player").x);
		Play("frames 100");
		Assert.Null(Find("OcSen"));
		Assert.NotNull(Find("Shell"));
	}

	[Fact]
	public void EnemiesPatrol () {
		Play(Level);
		// One sample per frame over 120 frames: OcSen stays within about 10 of its home at -30.
		float[] xs = Enumerable.Range(0, 120).Select(i => { Play("frames 1"); return At("OcSen").x; }).ToArray();
		Assert.InRange(xs.Min(), -41f, -39f);
		Assert.InRange(xs.Max(), -21f, -19f);
		Assert.StartsWith("runTex", Tex("OcSen"));
		Play("frames 1");
		// The sign of the x scale matches the direction of travel: it is positive when x grows.
		Assert.Equal(Find("OcSen").transform.localScale.x > 0, At("OcSen").x > xs.Last());
		// Gian stays exactly at its home, -80.
		Assert.Equal(-80, At("Gian").x);
	}

	[Fact]
	public void Stomp () {
		Play(Level + StompOcSen);
		Assert.Null(Find("OcSen"));
		Assert.NotNull(Find("Shell"));
		Assert.False(Pc.isDead);
		// The player survives and ends above y 8.
		Assert.True(At("Player").y > 8);
	}

	[Fact]
	public void EachEnemyDiesItsOwnWayWhenStomped () {
		// Each walk left from the last kill reaches the next enemy; Gian first shows dieTex and is
		// removed only later.
		Play(Level + StompOcSen + "frames 10;touch ButtonLeft;frames 37;touch ButtonJump;frames 55");
		Assert.Equal("dieTex", Tex("Gian"));
		Play("frames 35;release;frames 10;touch ButtonLeft;frames 46;touch ButtonJump;frames 60");
		Assert.Null(Find("Gian"));
		// Nhim and then ChuonChuon fall below y 0, and ChuonChuon is removed afterwards.
		Assert.True(At("Nhim").y < 0);
		Play("frames 30;release;frames 10;touch ButtonLeft;frames 46;touch ButtonJump;frames 60");
		Assert.True(At("ChuonChuon").y < 0);
		Play("frames 60");
		Assert.Null(Find("ChuonChuon"));
		Assert.False(Pc.isDead);
	}

	[Fact]
	public void ShellAndBrick () {
		Play(Level + StompOcSen);
		float x = At("BrickGian").x;
		Play("frames 60");
		// BrickGian stays put while the shell travels left and spins; 180 frames later both are
		// gone.
		Assert.Equal(x, At("BrickGian").x);
		Assert.True(At("Shell").x < At("Player").x - 5);
		Assert.NotEqual(0, Find("Shell").transform.rotation.eulerAngles.z);
		Play("frames 180");
		Assert.Null(Find("Shell"));
		Assert.Null(Find("BrickGian"));
	}

	[Fact]
	public void Death () {
		Play(Level + Die);
		Assert.True(Pc.isDead);
		Assert.Equal(1, Count("sound audioDead"));
		Assert.Equal("dieTex", Tex("Player"));
		Assert.Null(Find("Foot"));
		Assert.Null(Find("Hud"));
		Assert.NotNull(Find("CloseOnTryAgain"));
		// A time scale of 0 freezes the level behind the try-again button.
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void LargePlayerIsHurtThenSpared () {
		// From x 24, 150 frames left take the large player to about -36, inside OcSen's patrol; he
		// shrinks instead of dying.
		Play(Level + ToMushroom + "touch ButtonLeft;frames 150;release;frames 5");
		Assert.Equal(PlayerController.StatePlayer.SmallPlayer, Pc.statePlayer);
		Assert.Equal(1, Count("sound powerDown"));
		Assert.False(Pc.isDead);
	}

	[Fact]
	public void DeathShowsALoadedInterstitial () {
		Play(Level);
		AdMobAndroid.requestInterstital("test");
		Play(Die);
		Assert.Equal(2, Count("interstitial shown"));
	}

	[Fact]
	public void TryAgain () {
		// Two lives are stored; trying again spends one, restores time scale 1 and puts the player
		// back at x 0.
		PlayerPrefs.SetInt("Life", 2);
		Play(Level + Die + "click CloseOnTryAgain;frames 2");
		Assert.Equal(1, PlayerPrefs.GetInt("Life"));
		Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
		Assert.Equal("1", Label("Life"));
		Assert.Equal(1, Time.timeScale);
		Assert.False(Pc.isDead);
		Assert.Equal(0, At("Player").x);
	}

	[Fact]
	public void TryAgainStartsAtTheCheckpointUntilLivesRunOut () {
		// A 170-frame run right (x 68) passes the flag at 45 and falls into the gap; the first
		// retry starts at 0 with 3 lives shown, the second at the flag with 2.
		Play(Level + "touch ButtonRight;frames 170;release;frames 60;click CloseOnTryAgain;frames 2");
		Assert.Equal("3", Label("Life"));
		Assert.Equal(0, At("Player").x);
		Play("touch ButtonRight;frames 170;release;frames 60;click CloseOnTryAgain;frames 2");
		Assert.Equal("2", Label("Life"));
		Assert.Equal(45, At("Player").x);
	}

	[Fact]
	public void Checkpoint () {
		// Level2 is scene 2; 120 frames right (x 48) pass the flag, which records its own x and
		// the level's button id.
		Play("click Level2;frames 3;touch ButtonRight;frames 120;release;frames 10");
		Assert.Equal("default", Find("FlagCloth").animation.played);
		Assert.StartsWith("animateTex", Tex("FlagCloth"));
		Assert.Equal(1, PlayerPrefs.GetInt("isCheckPoint"));
		Assert.Equal(1, PlayerPrefs.GetInt("CheckLevel"));
		Assert.Equal(45, PlayerPrefs.GetFloat("setX"));
	}

	[Fact]
	public void Coins () {
		Play(Level + "frames 20");
		Assert.Equal("1", Label("Coin"));
		Assert.StartsWith("animateTex", Tex("GoldCoin"));
		// The far coin at x 150 has no texture while the near one animates.
		Assert.Null(Engine.objects.Where(o => o.name == "GoldCoin").Last().renderer.material.mainTexture);
		// Twenty-five frames right collect the coin at x 12, leaving one GoldCoin and a
		// CoinParticle in the scene.
		Play("touch ButtonRight;frames 25;release;frames 1");
		Assert.Equal("2", Label("Coin"));
		Assert.NotNull(Find("CoinParticle"));
		Assert.Single(Engine.objects, o => o.name == "GoldCoin");
	}

	[Fact]
	public void HundredCoinsMakeALife () {
		// 99 plus the first coin wraps to 0 and adds a life.
		PlayerPrefs.SetInt("Coin", 99);
		Play(Level + "frames 20");
		Assert.Equal("0", Label("Coin"));
		Assert.Equal("1", Label("Life"));
	}

	[Fact]
	public void HudAndTime () {
		PlayerPrefs.SetInt("Life", 2);
		Play(Level + "frames 100");
		Assert.Equal("2", Label("Life"));
		// The value shown after 103 frames: Level's 3 plus 100.
		Assert.Equal("296", Label("TimeLife"));
	}

	[Theory]
	[InlineData("frames 9990")]
	[InlineData("touch ButtonRight;frames 170;release;frames 50")]
	public void DiesWhenTimeRunsOutOrHeFalls (string commands) {
		// 9990 frames let the time run out; 170 frames right (x 68) fall into the gap between
		// Ground and GroundEnd.
		Play(Level + commands);
		Assert.True(Pc.isDead);
	}

	[Fact]
	public void Win () {
		Play(Level + ToHouse);
		// A quick finish shows Next and three stars, marks the first level won under key "1" and
		// saves the time left.
		Assert.NotNull(Find("Next"));
		Assert.NotNull(Find("star3Stars"));
		Assert.Null(Find("star2Stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("1"));
		Assert.Equal(2, PlayerPrefs.GetInt("Coin"));
		Assert.Equal((int)Find("Player").GetComponent<PlayerManager>().timeInGame, PlayerPrefs.GetInt("TimeLife"));
	}

	[Theory]
	[InlineData(3100, "star2Stars")]
	[InlineData(5000, "star1Stars")]
	public void StarsFollowTimeLeft (int wait, string star) {
		// Waiting before the run costs stars: 3100 frames leave two, and 5000 leave one.
		Play(Level + "frames " + wait + ";" + ToHouse);
		Assert.NotNull(Find(star));
		Assert.Null(Find("star3Stars"));
	}

	[Theory]
	[InlineData("Next", 2)]
	[InlineData("Restart", 1)]
	[InlineData("Menu", 0)]
	[InlineData("Quit", 1)]
	public void LevelButtons (string button, int scene) {
		// Next goes to scene 2, Restart reloads 1 and Menu returns to 0; Quit stays on 1 but sets
		// Engine.quit.
		Play(Level + ToHouse + "click " + button + ";frames 1");
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal(button == "Quit", Engine.quit);
	}

	[Fact]
	public void SoundButton () {
		Play(Level + "click Sound");
		// Each click swaps the sprite and flips the camera's listener, with no frame needed.
		Assert.Equal("Button_Mute", Find("Button_Sound").GetComponent<UISprite>().spriteName);
		Assert.False(Find("Main Camera").GetComponent<AudioListener>().enabled);
		Play("click Sound");
		Assert.Equal("Button_Sound", Find("Button_Sound").GetComponent<UISprite>().spriteName);
		Assert.True(Find("Main Camera").GetComponent<AudioListener>().enabled);
	}

	[Fact]
	public void LevelSelect () {
		// One frame lets the menu scripts run before World2 is clicked.
		Play("frames 1;click World2");
		Assert.Equal("1 - 2", Find("Level2").GetComponentInChildren<UILabel>().text);
		Assert.Equal("LayerLevelAnim1", Find("Levels").animation.played);
		Assert.Equal(2, Engine.objects.Count(o => o.name == "Locked" && o.activeInHierarchy));
		Play("click World1");
		Assert.Equal("LayerLevelAnim2", Find("Levels").animation.played);
		Play("click Level2;frames 1");
		// Level2's button stores its id, 1, and loads scene 2.
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void WonLevelsAreUnlocked () {
		// Key "1" marks the first level won, which leaves one lock shut and one open.
		PlayerPrefs.SetInt("1", 1);
		Play("frames 1");
		Assert.Equal(1, Engine.objects.Count(o => o.name == "Locked" && o.activeInHierarchy));
		Assert.Equal(1, Engine.objects.Count(o => o.name == "Open" && o.activeInHierarchy));
	}

	[Fact]
	public void BackKey () {
		// Escape in a level returns to the menu; Escape in the menu quits.
		Play(Level + "key Escape;frames 1");
		Assert.Equal(0, Application.loadedLevel);
		Play("key Escape;frames 1");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void FlyingPlatform () {
		// 150 frames right (x 60) land the player on the platform at 62; standing still, he is
		// carried 2 units in 20 frames at y 3.
		Play(Level + "touch ButtonRight;frames 150;release;frames 2");
		float x = At("Player").x;
		Play("frames 20");
		Assert.Equal(x + 2, At("Player").x, 1);
		Assert.Equal(3, At("Player").y, 3);
		// The global:: prefix is needed because this method's name hides the FlyingPlatform type.
		global::FlyingPlatform platform = Find("Platform").GetComponent<global::FlyingPlatform>();
		platform.isHorizontal = false;
		platform.isVerticle = true;
		platform.state = global::FlyingPlatform.State.moveDown;
		Play("frames 3");
		// Player y equals platform y + 4: half the platform's height (1) plus half the
		// controller's (3).
		Assert.Equal(At("Platform").y + 4, At("Player").y, 1);
	}

	[Fact]
	public void Ads () {
		Play(Level + "frames 100");
		// With no request from the test, the level shows one interstitial within 100 frames.
		Assert.Equal(1, Count("interstitial shown"));
	}

	[Fact]
	public void CameraAndScenery () {
		Play(Level + "touch ButtonRight;frames 20");
		// The camera tracks the player's x while the background and cloud textures scroll.
		Assert.Equal(At("Player").x, At("Main Camera").x);
		Assert.True(Find("Background").renderer.material.GetTextureOffset("_MainTex").x > 0);
		Assert.True(Find("Cloud").renderer.material.GetTextureOffset("_MainTex").x > 0);
		Assert.Equal(30, Find("Ground").renderer.material.mainTextureScale.x);
	}

	[Fact]
	public void BackgroundStopsWhenBlockedAtTheSides () {
		// By 175 frames the player is blocked, so 5 more frames leave the background offset
		// unchanged.
		Play(Level + "touch ButtonRight;frames 175");
		float offset = Find("Background").renderer.material.GetTextureOffset("_MainTex").x;
		Play("frames 5");
		Assert.Equal(offset, Find("Background").renderer.material.GetTextureOffset("_MainTex").x);
	}
}
