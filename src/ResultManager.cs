/*
 * Shows the end-of-round score screen and returns to the title scene after a click. Update runs a
 * small state machine: running passes to waiting on the first frame, a left mouse press sets
 * finish, and the next frame loads TitleScene. OnGUI reads NPCManager.ScoreList, indexed by
 * ENPCType value. Beside each NPC kind's model in the scene, it draws that kind's count and its
 * count times base score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PelmeVo;

public class ResultManager : MonoBehaviour {
	public enum ResultManagerStatus
	{
		RESULT_RUNNING,
		RESULT_WAITING,
		RESULT_FINISH
	}

	/// <summary>
	/// Begins as RESULT_RUNNING, the enum's zero value, because nothing assigns it earlier.
	/// </summary>
	private ResultManagerStatus m_ResultStat;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		switch( m_ResultStat )
		{
			case ResultManagerStatus.RESULT_RUNNING:
				// Running lasts a single frame before clicks are checked.
				m_ResultStat = ResultManagerStatus.RESULT_WAITING;
				break;
			case ResultManagerStatus.RESULT_WAITING:
				if( Input.GetMouseButtonDown( 0 ) )
				{
					m_ResultStat = ResultManagerStatus.RESULT_FINISH;
				}
				break;
			case ResultManagerStatus.RESULT_FINISH:
				// Runs one frame after the click, and again on every later frame while this object
				// exists.
				Application.LoadLevel( "TitleScene" );
				break;
		}
	}

	void OnGUI() {
		List<NPCScore> scores = NPCManager.ScoreList;
		// The expected list length is the number of ENPCType names.
		int ScoresMax = System.Enum.GetNames( typeof(ENPCType) ).Length;

		if( scores.Count < ScoresMax )
		{
			Debug.Log ("now:" + scores.Count.ToString()  + "listMax:" + ScoresMax.ToString() );
			// A short list is replaced by ScoresMax+1 null entries. Indexing below stays in range,
			// and every row is then skipped.
			scores = new List<NPCScore> (new NPCScore[ScoresMax+1]);
		}


		Camera cam = GameObject.Find("Main Camera").camera;
		GUIStyle gs = new GUIStyle();
		gs.alignment = TextAnchor.UpperLeft;
		gs.fontSize = 40;
		gs.normal.textColor = Color.white;

		int totalScore = 0;

		Vector3 pos;

		//おう
		NPCScore data = scores[(int)ENPCType.King];
		if( data != null )
		{
			pos = cam.WorldToScreenPoint( GameObject.Find("HumanKing").transform.position );
			pos.x += 50;
			// Screen y grows upward but GUI y grows downward, so it is flipped.
			pos.y = Screen.height - pos.y;

			//数
			GUI.Label( new Rect(pos.x,pos.y,100,100), "x "+data.m_count.ToString(), gs );
			// The score column sits 300 pixels right of the count. For example, count 3 with base
			// 100 shows "x 3", then 300.
			pos.x += 300;
			GUI.Label( new Rect(pos.x,pos.y,100,100), (data.m_count * data.m_baseScore).ToString(), gs );

			totalScore += data.m_count * data.m_baseScore;
		}

		data = scores[(int)ENPCType.Man];
		if( data != null )
		{
			pos = cam.WorldToScreenPoint( GameObject.Find("HumanNormal").transform.position );
			pos.x += 50;
			pos.y = Screen.height - pos.y;

			//数
			GUI.Label( new Rect(pos.x,pos.y,100,100), "x "+data.m_count.ToString(), gs );
			pos.x += 300;
			GUI.Label( new Rect(pos.x,pos.y,100,100), (data.m_count * data.m_baseScore).ToString(), gs );
			
			totalScore += data.m_count * data.m_baseScore;
		}
		
		data = scores[(int)ENPCType.Woman];
		if( data != null )
		{
			pos = cam.WorldToScreenPoint( GameObject.Find("HumanNormalWoman").transform.position );
			pos.x += 50;
			pos.y = Screen.height - pos.y;
			
			//数
			GUI.Label( new Rect(pos.x,pos.y,100,100), "x "+data.m_count.ToString(), gs );
			pos.x += 300;
			GUI.Label( new Rect(pos.x,pos.y,100,100), (data.m_count * data.m_baseScore).ToString(), gs );
			
			totalScore += data.m_count * data.m_baseScore;
		}

		data = scores[(int)ENPCType.ManFat];
		if( data != null )
		{
			pos = cam.WorldToScreenPoint( GameObject.Find("HumanFat").transform.position );
			pos.x += 50;
			pos.y = Screen.height - pos.y;
			
			//数
			GUI.Label( new Rect(pos.x,pos.y,100,100), "x "+data.m_count.ToString(), gs );
			pos.x += 300;
			GUI.Label( new Rect(pos.x,pos.y,100,100), (data.m_count * data.m_baseScore).ToString(), gs );
			
			totalScore += data.m_count * data.m_baseScore;
			
			//合計
			pos.y += 70;
			GUI.Label( new Rect(pos.x,pos.y,100,100), totalScore.ToString(), gs );
		}

	}
}
