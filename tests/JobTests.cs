// One short test a job of the game, each run as the start runs it: the example's scenes in the
// engine stand-in, with the settings and input a player gives.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void IntroReadsTheSettingsChecksTheVersionAndLoadsTheGame()
	{
		Harness.Folder("VolumeFX=0.25", "MouseControl=1");
		string output = Harness.RunServed("Intro", 4);
		Assert.Contains("[   3.00] level Game", output);
		Assert.Equal(0.25f, GUISettingss.volumeFX);
		Assert.True(GUISettingss.mouseControl);
		Assert.Equal("2.1.0.0", PlayIntroSound.publishedversion);
		Assert.False(GUIAbout.unlocked);
		Assert.DoesNotContain("Download New Version", output);
	}

	[Fact]
	public void SplashReadsTheSettingsStaysLockedAsLiteAndLoadsTheGame()
	{
		Harness.Folder("VolumeBG=0.2");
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
		string output = Harness.Run("Game", 0.9f, "0.5 key left 1.2");
		Transform gnome = GameObject.Find("Gnome(Clone)").transform;
		Assert.Equal(345f, GameObject.Find("HONGO").transform.eulerAngles.x, 1);
		Assert.Equal(330f, gnome.eulerAngles.y, 1);
		Assert.True(gnome.GetComponent<Animation>().IsPlaying("Walking"));
		Harness.Until(1.5f);
		Assert.Equal(-13.5f, GameObject.Find("Player").transform.position.x, 3);
		Assert.Equal(-13.5f, gnome.position.x, 3);
		Assert.Contains("[   0.50] sound Player: Gnome Walk", output);
		Harness.Until(2);
		Assert.True(gnome.GetComponent<Animation>().IsPlaying("Idle 1 (principal)"));
		Assert.False(GameObject.Find("Player").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TheMouseMovesThePlayerToTheCursor()
	{
		// The intro reads MouseControl from PlayerPrefs and loads the game at 3 s.
		Harness.Folder("MouseControl=1");
		string output = Harness.Run("Intro", 5, "3.2 mouse 400 384");
		// 400 px is 112 px left of the centre: 8.75 world units at 12.8 px a unit.
		Assert.InRange(GameObject.Find("Player").transform.position.x, -8.8f, -8.65f);
		Assert.Contains("sound Player: Gnome Walk", output);
	}

	[Fact]
	public void SpaceMakesTheFrogJumpAndThenReleasesTheBallTowardTheSpider()
	{
		Harness.Folder();
		string output = Harness.Run("Game", 1.5f, "1 key space");
		Assert.True(GUISettingss.isStarting);
		Assert.Contains("[   1.00] sound Ball(Clone): Jump", output);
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
		Harness.Run("Game", 2.5f, "1 key space");
		BallController ball = Harness.Aim(1, -10, 0, -1);
		string output = Harness.Until(2.8f);
		Assert.True(ball.direction.y > 0);
		Assert.Contains("sound Ball(Clone): Croak", output);
		Assert.True(GameObject.Find("HONGO").transform.localPosition.y < 3);
		Assert.True(GameObject.Find("Gnome(Clone)").GetComponent<Animation>().IsPlaying("Boing"));
	}

	[Fact]
	public void AHitBlockLosesALifeAddsItsScoreAndIsRecolouredOrExplodes()
	{
		Harness.Folder();
		Harness.Run("Game", 2.5f, "1 key space");
		Harness.Aim(0, 3, 0, 1);
		string output = Harness.Until(2.9f);
		BlockController block = Harness.Find<BlockController>("Block_23");
		Assert.Equal(2, block.lives);
		Assert.Equal(10, GUISettingss.score);
		Assert.Equal(0.9f, ((Renderer)block.gameObject.GetComponentInChildren(typeof(Renderer))).material.color.r, 3);
		Assert.Equal(0.8f, ((Renderer)block.gameObject.GetComponentInChildren(typeof(Renderer))).material.color.g, 3);
		Harness.Aim(-12, 3, 0, 1);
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
		Harness.Run("Game", 2.5f, "1 key space", "2.5 key left 0.2");
		Harness.Aim(-4, 3, 0, 1);
		string output = Harness.Until(2.8f);
		Assert.Contains("explosion PBlock1", output);
		Assert.Contains("sound Ball(Clone): Release Size", output);
		Assert.NotNull(GameObject.Find("Powerup1(Clone)"));
		output = Harness.Until(8.5f);
		Assert.Null(GameObject.Find("Powerup1(Clone)"));
		Assert.Equal(1.6f, GUISettingss.ballSizeFactor);
		Assert.Contains("sound Ball(Clone): Power Up Size", output.Substring(output.IndexOf("Release Size")));
		Assert.NotNull(Harness.Ball().transform.Find("Big Frog(Clone)"));
	}
}
