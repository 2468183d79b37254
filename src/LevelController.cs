using UnityEngine;
using System.Collections;

/// <summary>
/// Lives on "Manager": holds the block colours, spawns the spider and the block layouts, and sets
/// up each new level once the spider is eaten.
/// </summary>
public class LevelController : MonoBehaviour
{
	public Color[] colors;
	public GameObject spider;
	public GameObject[] layouts;

	private GameObject currSpider;
	private GameObject currLayout;
	private Vector3 spiderStart;

	void Start (){
		// The spider must exist as "Spider(Clone)" before the ball and the frogs look for it.
		currSpider = (GameObject)Instantiate( spider );
		spiderStart = currSpider.transform.position;
		currLayout = (GameObject)Instantiate( layouts[0] );
	}

	/// <summary>
	/// Started by the ball that ate the spider. ResetToOneBall may destroy that ball, so the rest
	/// of the work runs on this object.
	/// </summary>
	public virtual IEnumerator PrepareNewLevel (){
		GUISettingss.level ++;
		GUISettingss.isNewLevel = true;
		GUISettingss.isStarting = true;
		Destroy( currLayout );
		currLayout = (GameObject)Instantiate( layouts[( GUISettingss.level - 1 ) % layouts.Length] );
		currSpider.transform.position = spiderStart;
		((EnemyController)currSpider.GetComponent( typeof(EnemyController) )).ResetEnemy();
		PlayerController player = (PlayerController)GameObject.Find( "Player" ).GetComponent( typeof(PlayerController) );
		player.StartCoroutine( player.ResetToOneBall() );
		StartCoroutine( EndNewLevel() );
		yield return null;
	}

	public virtual IEnumerator EndNewLevel (){
		yield return null;
		GUISettingss.isNewLevel = false;
	}
}
