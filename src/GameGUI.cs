using UnityEngine;

/// <summary>
/// The HUD: score, lives and level, and for a moment the chomp mark where the spider was eaten.
/// </summary>
public class GameGUI : MonoBehaviour
{
	public float chompShowTime = 3;

	private Vector2 chompPos;
	private float chompOffsetTime = -1000;

	/// <summary>
	/// screenPos is in screen pixels with y up, as Camera.WorldToScreenPoint gives it.
	/// </summary>
	public virtual void SetChomp ( Vector2 screenPos ){
		chompPos = screenPos;
		chompOffsetTime = Time.time;
	}

	public virtual void OnGUI (){
		GUI.Label( new Rect( 10, 10, 200, 30 ), "Score: " + GUISettingss.score );
		GUI.Label( new Rect( 10, 40, 200, 30 ), "Lives: " + GUISettingss.lives );
		GUI.Label( new Rect( 10, 70, 200, 30 ), "Level: " + GUISettingss.level );
		if( Time.time - chompOffsetTime < chompShowTime )
			GUI.Label( new Rect( chompPos.x - 50, Screen.height - chompPos.y - 15, 100, 30 ), "CHOMP!" );
	}
}
