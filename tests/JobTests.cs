// One short test a job of the game, each run as the start runs it: the example's scenes in the
// engine stand-in, with the settings and input a player gives.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test calls Harness.Folder first, which makes a new temporary folder current and writes its
/// PlayerPrefs.txt. Then Harness.Run or RunServed puts the public static fields of GUISettingss and
/// GUIAbout back to their start values and runs the scene. Later Harness.Until calls keep stepping
/// that same scene, so asserts between them see the game part-way through. Statics, the current
/// folder and the port are shared, so the tests run one at a time under the assembly attribute in
/// Harness.
/// </summary>
public class JobTests
{
	[Fact]
	public void IntroReadsTheSettingsChecksTheVersionAndLoadsTheGame()
	{
		// The stub's PlayerPrefs reads these KEY=value lines from PlayerPrefs.txt. GetFloat parses
		// with the invariant culture, so VolumeFX comes back as 0.25f, and GetInt gives
		// MouseControl as 1.
		Harness.Folder("VolumeFX=0.25", "MouseControl=1");
		string output = Harness.RunServed("Intro", 4);
		Assert.Contains("[   3.00] level Game", output);
		Assert.Equal(0.25f, GUISettingss.volumeFX);
		Assert.True(GUISettingss.mouseControl);
		Assert.Equal("2.1.0.0", PlayIntroSound.publishedversion);
		Assert.False(GUIAbout.unlocked);
		// GUI.Button in the stub adds its text to the printed GUI text. If a download button had
		// been drawn, its text would appear in the output.
		Assert.DoesNotContain("Download New Version", output);
	}

	[Fact]
	public void SplashReadsTheSettingsStaysLockedAsLiteAndLoadsTheGame()
	{
		Harness.Folder("VolumeBG=0.2");
		// Plain Run starts no server. The splash loads the game a second sooner than the intro
		// does.
		string output = Harness.Run("Splash", 3);
		Assert.Contains("[   2.00] level Game", output);
		Assert.Equal(0.2f, GUISettingss.volumeBG);
		Assert.True(GUISettingss.lite);
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void KeysMoveThePlayerWithinItsLimitsTurnTheModelAndTiltTheCap()
	{
		Harness.Folder();
		// Input turns seconds into frames at 60 a second: "0.5 key left 1.2" holds left from frame
		// 30 to frame 102, that is 0.5 s to 1.7 s. "2.2 key right 0.5" holds right from frame 132
		// to 162. At 0.9 s left is still held.
		string output = Harness.Run("Game", 0.9f, "0.5 key left 1.2", "2.2 key right 0.5");
		Transform gnome = GameObject.Find("Gnome(Clone)").transform;
		// xUnit's precision argument compares after rounding to that many decimals. 345 and 330
		// are -15° and -30° as eulerAngles give them, from 0 to 360.
		Assert.Equal(345f, GameObject.Find("HONGO").transform.eulerAngles.x, 1);
		Assert.Equal(330f, gnome.eulerAngles.y, 1);
		Assert.True(gnome.GetComponent<Animation>().IsPlaying("Walking"));
		// The frog waiting on the cap sways back as the player walks, and forward as the cap rights.
		Animation frog = Harness.Ball().transform.Find("Frog(Clone)").GetComponent<Animation>();
		// Still pressing left at 0.9 s, so this is the sway back.
		Assert.True(frog.IsPlaying("Balanceo"));
		// At the limit the player stops and the cap rights.
		Harness.Until(1.22f);
		Assert.True(frog.IsPlaying("Balanceo"));
		// Close to the end of the sway clip means the cap is almost upright again.
		Assert.InRange(frog["Balanceo"].normalizedTime, 0.9f, 1);
		Harness.Until(1.5f);
		// The player and the gnome model share the x of the limit, to three decimals.
		Assert.Equal(-13.5f, GameObject.Find("Player").transform.position.x, 3);
		Assert.Equal(-13.5f, gnome.position.x, 3);
		Assert.Contains("[   0.50] sound Player: Gnome Walk", output);
		// Left was let go at 1.7 s, so by 2 s the walk has ended: the idle clip plays and the walk
		// sound is off.
		Harness.Until(2);
		Assert.True(gnome.GetComponent<Animation>().IsPlaying("Idle 1 (principal)"));
		Assert.False(GameObject.Find("Player").GetComponent<AudioSource>().isPlaying);
		// Right is held from 2.2 s to 2.7 s, so by 2.8 s the model has turned to face the other
		// way, 30°.
		Harness.Until(2.8f);
		Assert.Equal(30f, gnome.eulerAngles.y, 1);
	}

	[Fact]
	public void TheMouseMovesThePlayerToTheCursor()
	{
		// The intro reads MouseControl from PlayerPrefs and loads the game at 3 s.
		Harness.Folder("MouseControl=1");
		// "3.2 mouse 400 384" applies from frame 192 on. "4 mouse 700 384" applies from frame 240,
		// the last moment of the run.
		string output = Harness.Run("Intro", 4, "3.2 mouse 400 384", "4 mouse 700 384");
		// 400 px is 112 px left of the centre: 8.75 world units at 12.8 px a unit.
		Assert.InRange(GameObject.Find("Player").transform.position.x, -8.8f, -8.65f);
		Assert.Contains("sound Player: Gnome Walk", output);
		// Turned left to -30°, the model turns right at 400° a second toward 30°.
		Harness.Until(4.1f);
		// From -30°, 0.1 s at 400° a second turns about 40°, to roughly 10°. That lies inside 1 to
		// 29, which also shows the turn is still going.
		Assert.InRange(GameObject.Find("Gnome(Clone)").transform.eulerAngles.y, 1, 29);
	}

	[Fact]
	public void SpaceMakesTheFrogJumpAndThenReleasesTheBallTowardTheSpider()
	{
		Harness.Folder();
		// A key line with no length holds space for one frame, frame 60. At 1.5 s the frog is
		// still in its jump.
		string output = Harness.Run("Game", 1.5f, "1 key space");
		Assert.True(GUISettingss.isStarting);
		Assert.Contains("[   1.00] sound Ball(Clone): Jump", output);
		// By 2.2 s the ball has left the cap. It has no parent, is above -14, and heads up and
		// slightly left.
		output = Harness.Until(2.2f);
		BallController ball = Harness.Ball();
		Assert.False(GUISettingss.isStarting);
		Assert.Null(ball.transform.parent);
		Assert.True(ball.transform.position.y > -14);
		Assert.True(ball.direction.y > 0.9f && ball.direction.x < 0);
		Assert.Contains("sound Ball(Clone): Power Up Size", output);
	}

	[Fact]
	public void TheBallBouncesOffTheCapWithACroakAndTheCapDips()
	{
		Harness.Folder();
		// The ball is released at 2.5 s. Aim then places it just above the cap, falling straight
		// down.
		Harness.Run("Game", 2.5f, "1 key space");
		BallController ball = Harness.Aim(1, -10, 0, -1);
		string output = Harness.Until(2.8f);
		Assert.True(ball.direction.y > 0);
		Assert.Contains("sound Ball(Clone): Croak", output);
		// The cap's local height drops below 3 while it dips from the hit.
		Assert.True(GameObject.Find("HONGO").transform.localPosition.y < 3);
		Assert.True(GameObject.Find("Gnome(Clone)").GetComponent<Animation>().IsPlaying("Boing"));
	}

	[Fact]
	public void AHitBlockLosesALifeAddsItsScoreAndIsRecolouredOrExplodes()
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		// Aim sets the ball's world position and direction field directly. Going straight up from
		// (3, 3), it meets Block_23.
		Harness.Aim(3, 3, 0, 1);
		string output = Harness.Until(2.9f);
		BlockController block = Harness.Find<BlockController>("Block_23");
		// One hit takes one life and gives 10 points. The colour is read from the first Renderer
		// that GetComponentInChildren finds: the block itself first, then its children depth
		// first.
		Assert.Equal(2, block.lives);
		Assert.Equal(10, GUISettingss.score);
		Color color = ((Renderer)block.gameObject.GetComponentInChildren(typeof(Renderer))).material.color;
		Assert.Equal(0.9f, color.r, 3);
		Assert.Equal(0.8f, color.g, 3);
		// Block_20 is hit from (-11, 3) and explodes. It is moved to y = -5000 rather than
		// removed, so Find still returns it. The score rises by another 10, to 20.
		Harness.Aim(-11, 3, 0, 1);
		output = Harness.Until(3.3f);
		Assert.Contains("explosion Block_20", output);
		Assert.Equal(-5000, GameObject.Find("Block_20").transform.position.y);
		Assert.Equal(20, GUISettingss.score);
	}

	[Fact]
	public void ACaughtPowerupMakesTheBallBigUntilItsTimeRunsOut()
	{
		Harness.Folder();
		// The player stands under PBlock1, so the ball and the power-up come down onto the cap.
		Harness.Run("Game", 2.5f, "1 key space", "2.5 key left 0.15");
		Harness.Aim(-3, 3, 0, 1);
		string output = Harness.Until(2.8f);
		Assert.Contains("explosion PBlock1", output);
		Assert.Contains("sound Ball(Clone): Release Size", output);
		Assert.NotNull(GameObject.Find("Powerup1(Clone)"));
		// The falling power-up has been caught or left the scene by 8.5 s.
		output = Harness.Until(8.5f);
		Assert.Null(GameObject.Find("Powerup1(Clone)"));
		Assert.Equal(1.6f, GUISettingss.ballSizeFactor);
		// Searching only after the first "Release Size" shows that the ball grew again after it
		// was released.
		Assert.Contains("sound Ball(Clone): Power Up Size", output.Substring(output.IndexOf("Release Size")));
		Assert.NotNull(Harness.Ball().transform.Find("Big Frog(Clone)"));
	}

	[Fact]
	public void ALostBallCostsALifeAndANewBallWaitsOnTheCap()
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		// Aim starts the ball at y = -25 falling, below the cap, so it is lost.
		Harness.Aim(-17, -25, 0, -1);
		string output = Harness.Until(4.6f);
		Assert.Contains("gui: Lives: 2", output);
		Assert.Equal(2, GUISettingss.lives);
		Assert.True(GUISettingss.isStarting);
		// The replacement ball hangs from the cap, as at the start of a game.
		Assert.Same(GameObject.Find("HONGO").transform, Harness.Ball().transform.parent);
	}

	[Fact]
	public void TheFrogChangesStageLooksAtTheSpiderAndBitesWhenItIsNear()
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		// From (17, 0) going straight up.
		BallController ball = Harness.Aim(17, 0, 0, 1);
		Harness.Until(4.1f);
		Transform frog = ball.transform.Find("Frog Stage 2(Clone)");
		Assert.NotNull(frog);
		Assert.Null(ball.transform.Find("Frog(Clone)"));
		Transform eyes = frog.Find("Cuerpo").Find("Ojos"), eye = eyes.Find("Ojo Der");
		// The eye looks at the spider, or at the point on its vision cone's edge.
		Vector3 spider = GameObject.Find("Spider(Clone)").transform.position, pov = eyes.Find("PoV").position;
		// Either gaze counts, since the spider may lie outside the eye's vision cone.
		Assert.True(Vector3.Angle(eye.forward, spider - eye.position) < 1 || Vector3.Angle(eye.forward, pov - eye.position) < 1);
		// The eye has turned away from the straight ahead of its eye group.
		Assert.True(Vector3.Angle(eye.forward, eyes.forward) > 1);
		Assert.False(frog.GetComponent<Animation>().IsPlaying("Bite"));
		spider = GameObject.Find("Spider(Clone)").transform.position;
		// Puts the ball 4 units left of and 1 above the spider, √17 ≈ 4.12 units away. It moves up
		// and left, away from the spider, so nearness alone must start the bite.
		Harness.Aim(spider.x - 4, spider.y + 1, -0.8f, 0.6f);
		// 0.02 s is only one or two frames at 60 a second.
		Harness.Until(4.12f);
		Assert.True(frog.GetComponent<Animation>().IsPlaying("Bite"));
		Assert.True(frog.GetComponent<Animation>()["Bite"].normalizedTime > 0);
	}

	[Fact]
	public void TheSpiderWalksAlongTheTopRowJumpsItsGapAndTurnsAtItsEnd()
	{
		Harness.Folder();
		// With no input the spider runs for 2 s. Its walking sound starts at frame 0.
		string output = Harness.Run("Game", 2);
		Transform spider = GameObject.Find("Spider(Clone)").transform;
		Assert.Equal(-3, spider.position.x, 0);
		Assert.Equal(21.5f, spider.position.y, 3);
		Assert.Contains("[   0.00] sound Spider(Clone): Spider Walk", output);
		// Between 2 s and 3.5 s it jumps the gap, so it is past x = 2 while still on the top row's
		// height.
		output = Harness.Until(3.5f);
		Assert.Contains("sound Spider(Clone): Spider Fall", output);
		Assert.InRange(spider.position.x, 2, 4);
		Assert.InRange(spider.position.y, 21.4f, 22.1f);
		Harness.Until(8);
		// At its end it turns back: its direction x becomes -1, and its yaw 270° faces -x.
		Assert.Equal(-1, spider.GetComponent<EnemyController>().direction.x);
		Assert.Equal(270, spider.eulerAngles.y, 1);
		Assert.InRange(spider.position.x, 2, 12);
	}

	[Fact]
	public void EatingTheSpiderScoresAndStartsTheNextLevel()
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		Transform spider = GameObject.Find("Spider(Clone)").transform;
		// The ball starts 4 units left of the spider at its height, heading right. ballSpeedFactor
		// is set after Run has restored the settings, so the level change has to put it back to 1.
		BallController ball = Harness.Aim(spider.position.x - 4, 22.3f, 1, 0);
		GUISettingss.ballSpeedFactor = 0.8f;
		string output = Harness.Until(2.7f);
		Assert.True(GUISettingss.score >= 500);
		Assert.Contains("sound Ball(Clone): Chomp", output);
		Assert.Contains("gui: CHOMP!", output);
		Assert.NotNull(ball.transform.Find("Chomp Frog(Clone)"));
		// The eaten spider is parked at y = -300.
		Assert.Equal(-300, spider.position.y);
		output = Harness.Until(6);
		Assert.Equal(2, GUISettingss.level);
		Assert.Equal(1, GUISettingss.ballSpeedFactor);
		Assert.Contains("gui: Level: 2", output);
		// The level 2 layout replaces layout 1, and the spider walks the top row again from its
		// left side.
		Assert.NotNull(GameObject.Find("Layout 2(Clone)"));
		Assert.Null(GameObject.Find("Layout 1(Clone)"));
		Assert.True(spider.GetComponent<EnemyController>().isActive);
		Assert.InRange(spider.position.x, -11, -8);
		Assert.InRange(spider.position.y, 21.4f, 22.1f);
		Assert.True(GUISettingss.isStarting);
		Assert.Same(GameObject.Find("HONGO").transform, Harness.Ball().transform.parent);
		Assert.NotNull(Harness.Ball().transform.Find("Frog(Clone)"));
	}

	[Fact]
	public void TheHudShowsScoreLivesAndLevel()
	{
		Harness.Folder();
		string output = Harness.Run("Game", 2.5f, "1 key space");
		// The HUD labels are printed from the first frame, at time 0.00.
		Assert.Contains("[   0.00] gui: Score: 0", output);
		Assert.Contains("[   0.00] gui: Lives: 3", output);
		Assert.Contains("[   0.00] gui: Level: 1", output);
		// The same shot as in the block test, so Block_20 gives 10 points.
		Harness.Aim(-11, 3, 0, 1);
		output = Harness.Until(2.9f);
		Assert.Contains("gui: Score: 10", output);
	}

	[Fact]
	public void TheSongPlayerPlaysASongOfTheListAndCachesItInverted()
	{
		string folder = Harness.Folder();
		string output = Harness.RunServed("Game", 6.5f);
		// Application.dataPath is the current folder plus "/Data", because UNITY_PLATFORM is unset
		// and the platform is taken as OSXPlayer. The cache is therefore Data/.Songs inside the
		// test's folder.
		string songs = Path.Combine(folder, "Data", ".Songs");
		Assert.Equal(File.ReadAllText(Path.Combine(Harness.site, "www.songserver.example", "audio", "crazytoadsongs.txt")), File.ReadAllText(Path.Combine(songs, "songs.txt")));
		// The \d lets the banner appear anywhere from 3.00 s to 3.09 s. In these patterns \\n
		// matches a backslash then n as printed, not a line break.
		Assert.Matches(@"\[   3\.0\d\] gui: Playing \\n(Pond Morning|Night Chorus)", output);
		Assert.Matches(@"gui: By \\n(The Lily Pads|Toad Street)", output);
		// By 6.5 s the banner text is empty again.
		Assert.Equal("", GameObject.Find("Song Banner").GetComponent<GUIText>().text);
		string name = output.Contains("Pond Morning") ? "PondMorning.ogg" : "NightChorus.ogg";
		byte[] served = File.ReadAllBytes(Path.Combine(Harness.site, "www.songserver.example", "audio", "songs", name));
		// The cached file holds every served byte bit-inverted: 0x00 is stored as 0xFF, and 0x0F
		// as 0xF0.
		Assert.Equal(served.Select(b => (byte)~b), File.ReadAllBytes(Path.Combine(songs, name)));
	}

	[Fact]
	public void TheBackgroundMusicPlaysAgainEvery158Seconds()
	{
		Harness.Folder();
		// 160 s is long enough to cover the restart at 158 s, which may land in any of the next
		// frames up to 158.09.
		string output = Harness.Run("Game", 160);
		Assert.Contains("[   0.00] sound BackgroundMusic: Background Music", output);
		Assert.Matches(@"\[ 158\.0\d\] sound BackgroundMusic: Background Music", output);
	}

	[Fact]
	public async System.Threading.Tasks.Task ShellReturnsTheProgramsOutput()
	{
		// The result is the program's standard output, including echo's trailing newline.
		Assert.Equal("hello frog\n", Shell.shell("echo", "hello frog"));
		// A program that writes much to its errors, or reads its input, still comes back.
		var run = System.Threading.Tasks.Task.Run(() => Shell.shell("sh", "-c \"head -c 300000 /dev/zero >&2; cat; echo done\""));
		// WhenAny returns the run task only if it ends within 10 s, before the delay does.
		Assert.Same(run, await System.Threading.Tasks.Task.WhenAny(run, System.Threading.Tasks.Task.Delay(10000)));
		// Only "done" comes back: the error output is not in the result, and cat received no
		// input.
		Assert.Equal("done\n", await run);
	}
}
