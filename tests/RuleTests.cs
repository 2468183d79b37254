// The rules, branches and error paths that the jobs rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives a scene through Harness and checks the result in its text log and in the game's
/// static fields. A test first calls Harness.Folder, which can take an email and key line, and may
/// build a site with Harness.Site and run against it. Harness.Run starts a scene for a simulated
/// time, with input events given as a time followed by an action. Harness.Until then carries on in
/// that same run up to a later time. Fields such as GUISettingss.lives are set only after Run has
/// started the scene.
/// </summary>
public class RuleTests
{
	const string downloads = "www.froggames.example/CrazyToad/downloads/";

	/// <summary>
	/// A full email with a wrong key shows the error message, but a truncated email shows none. In
	/// both cases the game stays locked and its level still loads at 3 s.
	/// </summary>
	[Theory]
	[InlineData("Email=frog@pond.example", "KeyCode=NOTAKEY", "Email or KeyCode is not correct.")]
	[InlineData("Email=frog@", "KeyCode=NOTAKEY", null)]
	public void TheIntroKeepsTheGameLockedWithoutAMatchingKey(string email, string key, string message)
	{
		Harness.Folder(email, key);
		string output = Harness.Run("Intro", 3.5f);
		Assert.False(GUIAbout.unlocked);
		if (message != null) Assert.Contains("gui: " + message, output);
		else Assert.DoesNotContain("not correct", output);
		// Log times are padded to seven characters with two decimals.
		Assert.Contains("[   3.00] level Game", output);
	}

	[Fact]
	public void TheIntroOffersANewMajorVersionForDownload()
	{
		Harness.Folder();
		string site = Harness.Site((downloads + "mayorversion.txt", "6"));
		// The button spans x 392..632 and y 688..748 from the top of the 1024x768 screen.
		string output = Harness.RunServedFrom(site, "Intro", 3.5f, "1.5 mouse 512 50", "2 click");
		Assert.Contains("gui: Download New Version", output);
		Assert.Contains("[   2.00] open http://www.froggames.example/CrazyToad/downloads/MacOSX/CrazyToad.zip", output);
	}

	[Fact]
	public void TheIntroInstallsAMinorUpdate()
	{
		string folder = Harness.Folder();
		// The app's Contents folder has to exist before the run, because the served Data.zip is
		// written into it and then read back.
		Directory.CreateDirectory("Crazy Toad.app/Contents");
		string site = Harness.Site((downloads + "version.txt", "2.2.0.0"), (downloads + "Data.zip", "new data"));
		string output = Harness.RunServedFrom(site, "Intro", 4.5f);
		Assert.Equal("new data", File.ReadAllText(Path.Combine(folder, "Crazy Toad.app/Contents/Data.zip")));
		Assert.Contains("gui: Update Installed. Changes will not take \\nplace until you next run the Game.", output);
		Assert.Contains("level Game", output);
	}

	/// <summary>
	/// Each case gives a start position and an incoming direction, then the expected outgoing
	/// direction.
	/// </summary>
	[Theory]
	[InlineData(-5.2f, -19, 0.8f, -0.6f, -0.5f, 0.866f)]   // the cap's side: a shallow exit goes up at 60°
	[InlineData(2, 4, 0.95f, 0.31f, 0.866f, -0.5f)]         // a block from below at a flat angle: 30° at least
	[InlineData(-17, 0, -0.6f, 0.8f, 0.6f, 0.8f)]           // the left wall flips x
	[InlineData(17, 25, 0, 1, 0, -1)]                        // the top wall flips y
	public void TheBallBouncesByTheAngleRules(float x, float y, float dx, float dy, float outX, float outY)
	{
		Harness.Folder();
		// The space key at 1 s puts the ball in play. Aim then places it, and Until gives it 0.2 s
		// to reach the surface.
		Harness.Run("Game", 2.5f, "1 key space");
		BallController ball = Harness.Aim(x, y, dx, dy);
		Harness.Until(2.7f);
		// Comparing to two decimals lets 0.866 stand for the cosine of 30°.
		Assert.Equal(outX, ball.direction.x, 2);
		Assert.Equal(outY, ball.direction.y, 2);
	}

	[Fact]
	public void ASpeedPowerupSlowsTheBallUntilItsTimeRunsOut()
	{
		Harness.Folder();
		// The player stands under PBlock2, so the ball and the power-up come down onto the cap.
		Harness.Run("Game", 2.5f, "1 key space", "2.5 key left 0.35");
		Harness.Aim(-7, 10, 0, 1);
		string output = Harness.Until(2.7f);
		Assert.Contains("sound Ball(Clone): Release Speed", output);
		output = Harness.Until(10);
		Assert.Equal(0.5f, GUISettingss.ballSpeedFactor);
		Assert.Contains("sound Ball(Clone): Power Up Speed", output);
		// Once the time runs out the speed comes back a step each frame.
		bool rising = false;
		// Stepping one 60 Hz frame at a time catches any value strictly between 0.6 and 0.9. This
		// shows the factor climbs gradually and does not jump from 0.5 straight back to 1.
		for (float t = 10; t < 22; t += 1 / 60f)
		{
			Harness.Until(t);
			rising |= GUISettingss.ballSpeedFactor > 0.6f && GUISettingss.ballSpeedFactor < 0.9f;
		}
		Assert.True(rising);
		output = Harness.Until(22);
		Assert.Equal(1, GUISettingss.ballSpeedFactor);
		Assert.Contains("sound Ball(Clone): Power Down Speed", output);
	}

	[Theory]
	[InlineData(3, 2)]
	[InlineData(1, 1)]
	public void AFrogBlockAddsABallHeadingDownUpToTheMaximum(int maxBalls, int balls)
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		// With a maximum of 3 the frog block adds a second ball, while a maximum of 1 keeps the
		// count at one.
		GUISettingss.maxNumberOfBalls = maxBalls;
		Harness.Aim(3, 11.5f, 0, 1);
		string output = Harness.Until(2.52f);
		Assert.Contains("explosion PBlock3", output);
		GameObject[] all = GameObject.FindGameObjectsWithTag("Ball");
		Assert.Equal(balls, all.Length);
		if (balls > 1) Assert.Equal(-1, all[1].GetComponent<BallController>().direction.y);
	}

	[Fact]
	public void NoNewBallComesWhenTheLastLifeIsLost()
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		GUISettingss.lives = 1;
		// With one life left, the ball is sent straight down from the bottom left corner.
		Harness.Aim(-17, -25, 0, -1);
		string output = Harness.Until(6);
		Assert.Contains("gui: Lives: 0", output);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Ball"));
	}

	[Fact]
	public void OfflineTheSongPlayerPlaysFromItsCacheOrNothing()
	{
		string folder = Harness.Folder();
		// The first offline run has nothing cached, so nothing plays. The served run then fills
		// the cache for the later offline run.
		string output = Harness.Run("Game", 4);
		Assert.DoesNotContain("Playing", output);
		Harness.RunServed("Game", 4);
		// Only one song is cached, so it plays again after its length.
		output = Harness.Run("Game", 32);
		// Splitting on the text and subtracting one counts how often it occurs.
		Assert.Equal(2, output.Split("gui: Playing").Length - 1);
		Assert.Matches(@"gui: Playing \\n(Pond Morning|Night Chorus)", output);
		Assert.False(File.Exists(Path.Combine(folder, "Data", ".Songs", "Temp.ogg")));
	}

	[Fact]
	public void TheSongPlayerSkipsTheEmptyLinesOfItsList()
	{
		Harness.Folder();
		// The trailing newline leaves an empty last line in the list.
		string site = Harness.Site(("www.songserver.example/audio/crazytoadsongs.txt", "Night Chorus,Toad Street,25\n"));
		// The one song plays, and after its length the next pick finds it again.
		string output = Harness.RunServedFrom(site, "Game", 29);
		Assert.Contains("gui: Playing \\nNight Chorus", output);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void TheFrogsEyesFollowTheSpiderToTheEdgeOfTheirVision()
	{
		Harness.Folder();
		Harness.Run("Game", 4.1f, "1 key space");
		Transform ball = Harness.Ball().transform, eyes = ball.Find("Frog Stage 2(Clone)").Find("Cuerpo").Find("Ojos"), eye = eyes.Find("Ojo Der");
		Quaternion eyesInBall = Quaternion.Inverse(ball.rotation) * eyes.rotation;
		for (int angle = 0; angle < 360; angle += 10)
		{
			// The frog away from the origin, its eyes turned that way in the screen's plane.
			Harness.Aim(15, 10, 0, 1);
			Quaternion look = Quaternion.LookRotation(Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up, Vector3.forward);
			ball.rotation = look * Quaternion.Inverse(eyesInBall);
			// Advancing by half a 60 Hz frame lets the eyes update once.
			Harness.Until(Time.time + 0.5f / 60);
			Vector3 spider = GameObject.Find("Spider(Clone)").transform.position - eyes.position, pov = eyes.Find("PoV").position - eyes.position;
			// Within 60° the eye must aim at the spider to within 1°. Beyond that, it aims at PoV,
			// which sits exactly 60° off on the spider's side.
			if (Vector3.Angle(eyes.forward, spider) <= 60)
				Assert.True(Vector3.Angle(eye.forward, spider + eyes.position - eye.position) < 1);
			else
			{
				Assert.True(Vector3.Angle(eye.forward, pov + eyes.position - eye.position) < 1);
				Assert.Equal(60, Vector3.Angle(eyes.forward, pov), 0);
				Assert.True(Vector3.Dot(pov, eyes.right) * Vector3.Dot(spider, eyes.right) >= 0);
			}
		}
	}

	[Fact]
	public void AStuckSpiderFallsWalksToTheNearerEdgeAndClimbsOut()
	{
		Harness.Folder();
		Harness.Run("Game", 0.1f);
		EnemyController spider = Harness.Find<EnemyController>("Spider(Clone)");
		spider.transform.position = new Vector3(5, 0, 0);
		// The spider starts stuck at x 5. By 2.4 s it has dropped to the floor and is moving
		// right. By 12 s it has climbed out at x 14.5..15 and is inactive.
		spider.isStuck = true;
		Harness.Until(2.4f);
		Assert.True(spider.transform.position.y <= -24.5f);
		Assert.True(spider.transform.position.x > 6);
		Harness.Until(12);
		Assert.False(spider.isActive);
		Assert.InRange(spider.transform.position.x, 14.5f, 15);
		Assert.True(spider.transform.position.y >= 30);
	}
}
