/*
 * Builds the Game scene through SceneTest with chosen modes and checks scoring, target movement,
 * keeper levels, effects and UI against it. Start sets the static Setting fields before Load(1),
 * so every test must call it first, and Dispose puts those statics back so no later test inherits
 * them. Shoot puts the ball at a goal point and sends OnTriggerEnter directly, so scoring is
 * tested without physics. Run advances frames by seconds, so each assertion after it reads the
 * state that many seconds on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Game scene (level 1) as the host builds it.
public class GameTests : SceneTest
{
	GameScript gs;
	GoalTarget gt;

	/// <summary>
	/// A null mode means single player: multiMode is false and multiGameMode falls back to Skill. A
	/// mode given means multiplayer in that mode.
	/// </summary>
	void Start(MultiGameModes? mode = null, GameModes game = GameModes.Arcade)
	{
		Setting.multiMode = mode != null;
		Setting.multiGameMode = mode ?? MultiGameModes.Skill;
		Setting.currentMode = game;
		Load(1);
		gs = Get<GameScript>("GameScript");
		gt = Get<GoalTarget>("GoalTarget");
	}

	public override void Dispose() { Setting.multiMode = false; Setting.currentMode = GameModes.None; base.Dispose(); }

	// the host's `shoot x y`: the ball enters the goal at x, y
	void Shoot(float x, float y)
	{
		var b = Find("Ball");
		b.transform.position = new Vector3(x, y, 50);
		// Sending the trigger message with the ball's collider stands in for the ball crossing the
		// goal, so one Shoot is exactly one goal contact.
		Find("GoalTarget").SendMessage("OnTriggerEnter", b.collider);
	}

	Texture Tex() => gt.renderer.material.GetTexture("_MainTex");

	/// <summary>
	/// Checks everything the keeper level drives. Level 9 gives tepkiSuresi 0.24 + 9 * 0.02 = 0.42
	/// and the label "10". The name shows as its first letter, ". ", then its second line, so
	/// "A\nB" shows "A. B".
	/// </summary>
	void Keeper(int level, float radius)
	{
		var gk = Get<GoalKeeper>("Keeper");
		Assert.All(Find("Keeper").GetComponentsInChildren<CapsuleCollider>(), c => Assert.Equal(radius, c.radius, 3));
		Assert.Equal(0.24f + level * 0.02f, gs.tepkiSuresi, 3);
		Assert.Same(gk.gkTextures[level], Get<MeshRenderer>("Keeper/GoalKeeper").material.mainTexture);
		Assert.Equal((level + 1).ToString(), Text("GKBoard/gk-level/Label"));
		Assert.Equal(gk.gkNames[level][0] + ". " + gk.gkNames[level].Split('\n')[1], Text("GKBoard/gk-name"));
		Assert.Equal(gk.gkCountries[level], Text("GKBoard/gk-country"));
		Assert.Same(gk.gkFlags[level], Get<UITexture>("GKBoard/gk-country/gk-flag").material.mainTexture);
		Assert.Equal(gk.gkColors[level], Get<UISprite>("GKBoard/gk-bar").color);
		Assert.Equal(gk.gkColors[level], Get<UISprite>("GKBoard/gk-level/gk-color").color);
	}

	[Fact]
	public void KeeperLevelIsSetAndRaisedWithinZeroToNine()
	{
		Start();
		// SetGKLevel(12) is expected to clamp to 9, the top level.
		Tap("Keeper", "SetGKLevel", 12);
		Keeper(9, 0.285f);
		Assert.Same(Get<GoalKeeper>("Keeper").gkPhotos[9], Get<UITexture>("GKBoard/gk-bar/gk-photo").material.mainTexture);
		// Just after a lowering call, the GK collider already has the level-8 radius 0.27 while
		// the label still reads "10"; the board catches up only after Run(3).
		Find("Keeper").SendMessage("IncreaseGKLevel", false);
		Assert.Equal(0.27f, Find("Keeper/GK").GetComponent<CapsuleCollider>().radius, 3);
		Assert.Equal("10", Text("GKBoard/gk-level/Label"));
		Run(3);
		Keeper(8, 0.27f);
		Assert.Same(Get<GoalKeeper>("Keeper").gkPhotos[8], Get<UITexture>("GKBoard/gk-bar/gk-photo").mainTexture);
		// Two raises from 8 would reach 10, so the expected 9 shows the clamp at the top. Lowering
		// from 0 staying at 0 shows it at the bottom.
		Tap("Keeper", "IncreaseGKLevel", true);
		Tap("Keeper", "IncreaseGKLevel", true);
		Run(2);
		Keeper(9, 0.285f);
		Tap("Keeper", "SetGKLevel", 0);
		Tap("Keeper", "IncreaseGKLevel", false);
		Run(2);
		Keeper(0, 0.15f);
	}

	[Theory]
	[InlineData(3.4f, 2.2f, 3, "90-right")]
	[InlineData(-2.8f, 1.7f, 3, "90-left")]
	[InlineData(0, 2.0f, 2, "60-top")]
	[InlineData(2.7f, 2.0f, 2, "60-top")]
	[InlineData(3.0f, 1.6f, 1, "30-right")]
	[InlineData(-3.0f, 0.3f, 1, "30-left")]
	[InlineData(2.8f, 1.0f, 0, null)]
	[InlineData(0, 1.9f, 0, null)]
	public void CornerShotScoresByZoneWithItsSign(float x, float y, int points, string sign)
	{
		Start();
		Shoot(x, y);
		Assert.Equal(points, gs.score);
		foreach (string s in new[] { "90-right", "90-left", "60-top", "30-right", "30-left" })
			Assert.Equal(s == sign, Find("GoalSigns/" + s).activeSelf);
		// When a sign shows, the wave is not placed at the shot point (x, y, 49); only a shot with
		// no sign puts it there.
		Assert.Equal(sign == null, Find("TargetWave").transform.position == new Vector3(x, y, 49));
	}

	[Theory]
	[InlineData(0.40f, 3)]
	[InlineData(0.42f, 2)]
	[InlineData(0.80f, 2)]
	[InlineData(0.83f, 1)]
	[InlineData(1.21f, 1)]
	[InlineData(1.24f, 0)]
	public void TargetShotScoresByRingWithTextureAndWave(float d, int points)
	{
		Start(MultiGameModes.Target);
		// konum times 2.44 is taken as the target centre in goal units, so d is the distance from
		// the centre. The ring edges lie between 0.40 and 0.42 (3 to 2), 0.80 and 0.83 (2 to 1),
		// and 1.21 and 1.24 (1 to 0).
		float x = gt.konum.x * 2.44f + d, y = gt.konum.y * 2.44f;
		Shoot(x, y);
		Assert.Equal(points, gs.score);
		// The texture is picked by points: 0 neutral, 1 blue, 2 red, 3 yellow.
		Assert.Same(new[] { gt.targetTexture, gt.targetBlue, gt.targetRed, gt.targetYellow }[points], Tex());
		Assert.Equal(new Vector3(x, y, 49), Find("TargetWave").transform.position);
	}

	[Fact]
	public void TargetMovesAndBouncesInsideTheGoal()
	{
		Start(MultiGameModes.Target);
		// With m = 1/6, x must stay in [-1.3333, 1.3333] and y in [0.1667, 0.8333], with a 1e-4
		// tolerance. lo and hi start outside that range, so the first frame replaces them.
		// Reaching both x ends within 400 frames shows that the target bounces.
		float m = 1 / 6f, lo = 9, hi = -9;
		for (int i = 0; i < 400; i++) {
			EngineHost.Frame();
			Assert.InRange(gt.konum.x, -1.5f + m - 1e-4f, 1.5f - m + 1e-4f);
			Assert.InRange(gt.konum.y, m - 1e-4f, 1 - m + 1e-4f);
			lo = Mathf.Min(lo, gt.konum.x); hi = Mathf.Max(hi, gt.konum.x);
		}
		Assert.Equal(-1.5f + m, lo, 3);
		Assert.Equal(1.5f - m, hi, 3);
	}

	[Fact]
	public void ShotCycleScoresOnceThenStartsTheNextShot()
	{
		Start(MultiGameModes.Target);
		Assert.False(Setting.shootEnded);
		Assert.Same(gt.targetTexture, Tex());
		Shoot(gt.konum.x * 2.44f, gt.konum.y * 2.44f);
		// The second contact in the same shot must not count, leaving score 3 after 1 shot.
		Shoot(gt.konum.x * 2.44f, gt.konum.y * 2.44f);
		Assert.Equal((3, 1), (gs.score, gs.shots));
		Vector2 at = gt.konum;
		// After 1.5 s the shot has ended and the target is frozen. One more second starts the next
		// shot, resets the texture and starts the target moving again.
		Run(1.5f);
		Assert.True(Setting.shootEnded);
		Assert.Equal(at, gt.konum);
		Run(1);
		Assert.False(Setting.shootEnded);
		Assert.Same(gt.targetTexture, Tex());
		at = gt.konum;
		Run(0.1f);
		Assert.NotEqual(at, gt.konum);
		// A shot at y = -5 is far outside every zone, so it counts as a shot with 0 points.
		Shoot(0, -5);
		Assert.Equal((3, 2), (gs.score, gs.shots));
	}

	[Fact]
	public void BonusModeScoresNothing()
	{
		Start(null, GameModes.Bonus);
		Shoot(3.4f, 2.2f);
		Assert.Equal((0, 0), (gs.score, gs.shots));
		Assert.False(Find("GoalSigns/90-right").activeSelf);
	}

	[Theory]
	[InlineData(MultiGameModes.Target, true)]
	[InlineData(MultiGameModes.Skill, false)]
	public void TargetModeFollowsTheMultiplayerMode(MultiGameModes mode, bool on)
	{
		Start(mode);
		Assert.Equal(on, gs.targetMode);
		Shoot(3.4f, 2.2f);
		Assert.Equal(!on, Find("GoalSigns/90-right").activeSelf);
	}

	[Fact]
	public void GameButtonLoadsTheMenu()
	{
		Start();
		Tap("GameScript", "LoadLevel", "Menu");
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(Find("MenuScript"));
	}

	[Fact]
	public void WaveGrowsAndShrinksWithGoalOrMissTexture()
	{
		Start();
		var w = Get<TargetWave>("TargetWave");
		Shoot(0, 0.5f);
		// After 0.5 s a goal wave has scale 0.6, and after another second it has shrunk to 0.
		Run(0.5f);
		Assert.Equal(0.6f, w.transform.localScale.x, 3);
		Assert.Same(w.goalTexture, w.renderer.material.GetTexture(0));
		Run(1);
		Assert.Equal(0, w.transform.localScale.x, 3);
		w.Pulse(Vector3.zero, 0.75f, false);
		Assert.Same(w.missTexture, w.renderer.material.GetTexture(0));
	}

	[Fact]
	public void ShadowFollowsTheBallAndFadesWithHeight()
	{
		Start();
		// At height 0.4 the shadow is expected to sit at y 0.01 under the ball with alpha 0.3.
		Find("Ball").transform.position = new Vector3(2, 0.4f, 35);
		Run(0.1f);
		Assert.Equal(new Vector3(2, 0.01f, 35), Find("BallShadow").transform.position);
		Assert.Equal(0.3f, Get<MeshRenderer>("BallShadow").material.color.a, 3);
	}

	[Fact]
	public void SurpriseSparksStopAfterTheirTimeAndFlashPlays()
	{
		Start();
		var s = Get<Surprise>("Surprise");
		// SelectMany is deferred, so each Assert.Contains reads the played lists as they are then.
		// Only sources present at this line are included.
		var played = Find("SoundManager").GetComponents<AudioSource>().SelectMany(a => a.played);
		s.PulseSquip(1);
		Run(0.5f);
		Assert.True(s.sparks1.emit && s.sparks2.emit);
		Assert.Contains(played, c => c.EndsWith("surprise"));
		// The sparks are on at 0.5 s and off by 1.1 s.
		Run(0.6f);
		Assert.False(s.sparks1.emit || s.sparks2.emit);
		Tap("Surprise", "PulseFlash");
		Assert.True(s.animation.isPlaying);
		Assert.Contains(played, c => c.EndsWith("flash"));
	}

	[Fact]
	public void PracticeSelectorMovesByOneAndWrapsAtBothEnds()
	{
		Start();
		var p = Get<PracticeGUI>("PracticeGUI");
		// Five entries: Right wraps 5 to 1 and Left wraps 1 to 5. Each step enlarges the new
		// label, greys the old one and moves the container to index * -100.
		foreach (var (dir, shown) in new[] { ("Right", "2"), ("Right", "3"), ("Right", "4"), ("Right", "5"), ("Right", "1"), ("Right", "2"), ("Left", "1"), ("Left", "5") }) {
			int was = p.index;
			Tap("PracticeGUI", dir);
			var on = Get<UILabel>("PracticeGUI/Container/" + p.index);
			Assert.Equal(shown, on.text);
			var off = Get<UILabel>("PracticeGUI/Container/" + was);
			Assert.Equal((65, 40), (on.fontSize, off.fontSize));
			Assert.Equal(Color.yellow.g, on.color.g, 3);
			Assert.Equal(Color.grey.g, off.color.g, 3);
			Assert.Equal(p.index * -100f, Find("PracticeGUI/Container").transform.localPosition.x, 3);
		}
	}

	[Fact]
	public void RenameNamesTaggedCupsFromItsStart()
	{
		Start();
		Assert.Equal(new[] { "Cup15", "Cup16", "Cup17", "Cup18", "Cup19", "Shelf" }, Enumerable.Range(0, 6).Select(i => Find("Cups").transform.GetChild(i).name));
		// Child 4 becoming Cup7 with start 3 matches start plus child index, the same way the
		// initial names run from Cup15.
		Get<rename>("Cups").start = 3;
		Run(0.1f);
		Assert.Equal("Cup7", Find("Cups").transform.GetChild(4).name);
	}
}
