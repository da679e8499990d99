/*
 * Moves one hazard through a timed sequence driven from Update. It stays idle until
 * activateDisaster starts the ready phase, in which m_ReadyTimer counts down and OnGUI draws the
 * remaining seconds beside the object. It then enables its 2D collider for m_DisasterTimer seconds
 * and finally destroys its own GameObject. isBreakout reports whether the collider phase is
 * running.
 */
using UnityEngine;

public class Disaster : MonoBehaviour {

	public enum DisasterRoutine{
		DISASTER_NONE,
		DISASTER_READY,
		DISASTER_BREAKOUT,
		DISASTER_FINISH,
	};
	
	public float m_ReadyTimer = 60.0f;
	public float m_DisasterTimer = 3.0f;


	/// <summary>
	/// Starts as DISASTER_NONE, the enum's default, so nothing happens until activateDisaster is
	/// called.
	/// </summary>
	private DisasterRoutine m_RnoDisaster;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_RnoDisaster){
		case DisasterRoutine.DISASTER_NONE:
			break;
		case DisasterRoutine.DISASTER_READY:
			m_ReadyTimer -= Time.deltaTime; 
			{
				if(m_ReadyTimer <= 0.0f){
					SpriteRenderer sprite = GetComponent<SpriteRenderer>();
					if(sprite){
						// Runs once, on the frame the countdown reaches zero, and raises alpha by
						// 0.2; for example, 0.5 becomes 0.7.
						sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a + 0.2f);
					}
					m_RnoDisaster = DisasterRoutine.DISASTER_BREAKOUT;
				}
			}
			break;
		case DisasterRoutine.DISASTER_BREAKOUT:
			collider2D.enabled = true;
			m_DisasterTimer -= Time.deltaTime;
			if( m_DisasterTimer <= 0.0f ){
				m_RnoDisaster = DisasterRoutine.DISASTER_FINISH;
		}
			break;
		case DisasterRoutine.DISASTER_FINISH:
			Destroy(this.gameObject);
			break;
		default:
			break;
		}

	}

	public void activateDisaster(){
		m_RnoDisaster = DisasterRoutine.DISASTER_READY;
		renderer.enabled = true;
	}

	/// <summary>
	/// 壊れる寸前かどうか
	/// </summary>
	public bool isBreakout()
	{
		return m_RnoDisaster == DisasterRoutine.DISASTER_BREAKOUT;
	}

	void OnGUI()
	{
		if( m_RnoDisaster == DisasterRoutine.DISASTER_READY ){
		GUIStyle myStyle = new GUIStyle();

		myStyle.alignment = TextAnchor.MiddleLeft;

		myStyle.fontSize = 30;

		Camera camera = GameObject.Find("Main Camera").camera;

		Vector3 point = camera.WorldToScreenPoint( this.transform.position );
		// WorldToScreenPoint measures y from the bottom of the screen while GUI rects measure from
		// the top, so y is flipped against Screen.height.
		Rect rect = new Rect(point.x, Screen.height- point.y, 200, 50);

		GUI.Label(rect, m_ReadyTimer.ToString("F2"), myStyle);
		}
	}
}
