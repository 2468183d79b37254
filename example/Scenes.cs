// The scenes that the Unity editor would hold, built in code: Splash, Intro and Game, with their
// prefabs and the values that the scripts' inspectors would carry. There is no art: models are
// empty objects with the children the scripts look for, and sounds are named blank clips.
using System;
using UnityEngine;

public static class Scenes
{
	// Block colours by lives - 1.
	static readonly Color[] colors = { new Color(0.2f, 0.8f, 0.2f), new Color(0.9f, 0.8f, 0.1f), new Color(0.9f, 0.2f, 0.1f) };

	public static void Register()
	{
		Engine.scenes["Splash"] = Splash;
		Engine.scenes["Intro"] = Intro;
		Engine.scenes["Game"] = Game;
	}

	static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(GameObject go, Action<T> setup = null) where T : Component, new()
	{
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		return c;
	}

	static AudioClip Clip(string name, float length = 0.5f) => new AudioClip { name = name, length = length };

	static BoxCollider Box(GameObject go, float w, float h, bool trigger = false) =>
		Add<BoxCollider>(go, b => { b.size = new Vector3(w, h, 2); b.isTrigger = trigger; });

	static void Camera()
	{
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -50);
		Add<Camera>(cam, c => c.orthographicSize = 30);
	}

	public static void Splash()
	{
		Camera();
		GameObject splash = Make("Splash");
		Add<AudioSource>(splash, a => a.clip = Clip("Splash Sound", 2));
		Add<SplashScreen>(splash, s => { s.lite = true; s.MyVideoTexture = new MovieTexture { duration = 2 }; });
	}

	public static void Intro()
	{
		Camera();
		GameObject intro = Make("Intro");
		Add<AudioSource>(intro, a => a.clip = Clip("Intro Sound", 3));
		Add<PlayIntroSound>(intro, p => { p.MyVideoTexture = new MovieTexture { duration = 3 }; p.skinrest = new GUISkin(); p.CustomText = new GUIStyle(); });
	}

	public static void Game()
	{
		Camera();
		GameObject ball = BallPrefab();
		Add<LevelController>(Make("Manager"), m =>
		{
			m.colors = colors;
			m.spider = SpiderPrefab();
			m.layouts = new[] { LayoutPrefab("Layout 1", ball, 1), LayoutPrefab("Layout 2", ball, 2) };
		});
		Add<GameGUI>(Make("GUI"));

		GameObject player = Make("Player", 0, -18);
		Add<AudioSource>(player);
		Add<GnomeAudioController>(player, g => g.walkSound = Clip("Gnome Walk", 1));
		Add<PlayerController>(player, p =>
		{
			p.playerBlock = GnomePrefab();
			p.ball = ball;
			p.limit = 14; p.speed = 20; p.powerupTimeLimit = 10;
			p.rotSpeed = 200; p.maxRotAngle = 30; p.tiltSpeed = 60; p.maxTiltAngle = 15;
			p.walkAnimationSpeed = 1; p.idleAnimationSpeed = 1; p.bounceAnimationSpeed = 2;
			p.bounceSpeed = 10; p.bounceLimit = 1; p.ballSpeedIncFactor = 1;
			p.maxBallSize = 1.6f; p.fastRunPitch = 1.5f; p.slowRunPitch = 1;
		});

		Box(Make("LeftWall", -20, 0), 2, 80);
		Box(Make("RightWall", 20, 0), 2, 80);
		Box(Make("TopWall", 0, 30), 42, 2);

		GameObject songs = Make("SongPlayer");
		Add<AudioSource>(songs);
		Add<SongPlayer>(songs, s =>
		{
			s.songbanner = Add<GUIText>(Make("Song Banner", 0, 0, songs.transform));
			s.artistbanner = Add<GUIText>(Make("Artist Banner", 0, 0, songs.transform));
		});
		GameObject music = Make("BackgroundMusic");
		Add<AudioSource>(music, a => a.clip = Clip("Background Music", 158));
		Add<BackgroundMusicPlayer>(music);
	}

	static GameObject GnomePrefab()
	{
		GameObject gnome = Make("Gnome");
		Add<Animation>(gnome);
		Box(Make("HONGO", 0, 3, gnome.transform), 8, 1);
		return Engine.Prefab(gnome);
	}

	static GameObject BallPrefab()
	{
		GameObject ball = Make("Ball");
		ball.tag = "Ball";
		Add<AudioSource>(ball);
		Add<BallAudioController>(ball, a =>
		{
			a.croakSounds = new[] { Clip("Croak 1"), Clip("Croak 2") };
			a.powerUpSounds = new[] { Clip("Power Up Size"), Clip("Power Up Speed") };
			a.powerDownSounds = new[] { Clip("Power Down Size"), Clip("Power Down Speed") };
			a.powerUpReleaseSounds = new[] { Clip("Release Size"), Clip("Release Speed") };
			a.bounceSound = Clip("Bounce"); a.breakSound = Clip("Break");
			a.chompSound = Clip("Chomp"); a.jumpSound = Clip("Jump");
		});
		Add<SphereCollider>(ball, s => s.radius = 1);
		Add<BallController>(ball, b =>
		{
			b.stages = new[] { FrogPrefab("Frog", true), FrogPrefab("Frog Stage 2", false), FrogPrefab("Frog Stage 3", false) };
			b.bigOne = FrogPrefab("Big Frog", false);
			GameObject chomp = Make("Chomp Frog");
			Add<Animation>(chomp);
			Add<FrogAnimController>(chomp, f => { f.isChomp = true; f.animationSpeed = 1; });
			b.endStage = Engine.Prefab(chomp);
			b.SpeedIncPerLevel = 0.1f; b.rotSpeed = 90; b.changeTime = 4;
		});
		return Engine.Prefab(ball);
	}

	// The starting frog's eyes sit under Cuerpo/ROOT/Hombros/Ojos, the other frogs' under Cuerpo/Ojos.
	static GameObject FrogPrefab(string name, bool starting)
	{
		GameObject frog = Make(name);
		Add<Animation>(frog);
		Transform eyes = Make("Cuerpo", 0, 0, frog.transform).transform;
		if (starting) eyes = Make("Hombros", 0, 0, Make("ROOT", 0, 0, eyes).transform).transform;
		eyes = Make("Ojos", 0, 1, eyes).transform;
		Make("PoV", 0, 0, eyes); Make("Ojo Der", 0.3f, 0, eyes); Make("Ojo Izq", -0.3f, 0, eyes);
		Add<FrogAnimController>(frog, f => { f.isStartingFrog = starting; f.animationSpeed = 1; f.distanceToEat = 8; f.locScale = 1; });
		Add<FrogController>(frog, f => { f.isStartingFrog = starting; f.maxVisionAngle = 60; });
		return Engine.Prefab(frog);
	}

	static GameObject SpiderPrefab()
	{
		GameObject spider = Make("Spider", -11, 21.5f);
		Add<AudioSource>(spider);
		Add<Animation>(spider);
		Add<EnemyAudioController>(spider, a => { a.walkSound = Clip("Spider Walk", 1); a.fallSound = Clip("Spider Fall"); });
		Add<EnemyController>(spider, e =>
		{
			e.score = 500; e.direction = new Vector3(1, 0, 0); e.speed = 4;
			e.bellowRayLength = 1; e.frontRayLength = 2; e.jumpFactor = 1; e.maxJumpHeight = 3;
			e.rotSpeed = 360; e.idleAnimationSpeed = 1; e.jumpAnimationSpeed = 1; e.walkAnimationSpeed = 1;
			e.idleWaitTime = 3; e.walkPitch = 1;
		});
		GameObject body = Make("Spider Body", 0, 0.8f, spider.transform);
		Add<SpiderColliderController>(body);
		Box(body, 1.2f, 2);
		return Engine.Prefab(spider);
	}

	// Rows of 4x2 blocks from x -13 to 13 with a gap of 2 in the middle that the spider jumps; it
	// walks on the top row (y 20). A digit is a block with that many lives, P1..P3 a power block.
	static readonly string[][] layouts =
	{
		new[] { "1 2 3 3 2 1", "2 P2 1 P3 1 2", "1 2 P1 3 1 1" },
		new[] { "3 3 3 3 3 3", "1 P1 2 2 P2 1", "P3 1 1 1 1 1" },
	};

	static GameObject LayoutPrefab(string name, GameObject ball, int number)
	{
		GameObject layout = Make(name);
		string[] rows = layouts[number - 1];
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(' ');
			for (int c = 0; c < cells.Length; c++)
			{
				string cell = cells[c];
				GameObject block = Make(cell[0] == 'P' ? "PBlock" + cell[1] : "Block_" + r + c, 4 * c - 11 + (c < 3 ? 0 : 2), 20 - 6 * r, layout.transform);
				Box(block, 4, 2);
				Add<Detonator>(block);
				if (cell[0] == 'P')
				{
					int kind = cell[1] - '0';
					Add<BlockPController>(block, p => { p.score = 50; p.isFrog = kind == 3; p.powerup = kind == 3 ? ball : PowerupPrefab(kind); });
				}
				else
				{
					int lives = cell[0] - '0';
					Add<BlockController>(block, b => { b.lives = lives; b.score = 10; });
					Add<Renderer>(Make("Mesh", 0, 0, block.transform)).material.color = colors[lives - 1];
				}
			}
		}
		return Engine.Prefab(layout);
	}

	static GameObject PowerupPrefab(int kind)
	{
		GameObject powerup = Make("Powerup" + kind);
		Box(powerup, 2, 2, true);
		Add<PowerupController>(powerup, p => p.powerupType = kind);
		return Engine.Prefab(powerup);
	}
}
