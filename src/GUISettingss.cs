using UnityEngine;

/// <summary>
/// The game's settings and run state, shared by every script. The intro scripts fill the first
/// group from PlayerPrefs; the defaults let the Game scene run on its own.
/// </summary>
public class GUISettingss
{
	public static float volumeFX = 1f;
	public static float volumeBG = 0.5f;
	public static int selectionLevel = 0;
	public static bool showInstructions = true;
	public static bool relaxMode = false;
	public static bool mouseControl = false;
	public static bool showtheCursor = true;
	public static bool lite = false;
	// The GUI's virtual width; OnGUI scales it to the screen.
	public static int widthLimit = 1024;

	// The ball waits on the cap while isStarting is true.
	public static bool isStarting = true;
	public static bool isNewLevel = false;
	public static int level = 1;
	public static int score = 0;
	public static int lives = 3;
	public static int maxNumberOfBalls = 3;
	public static float ballSizeFactor = 1f;
	public static float ballSpeedFactor = 1f;
	// Just outside the field: a ball or power-up past them has left it.
	public static float verLimit = 35f;
	public static float horLimit = 35f;
}
