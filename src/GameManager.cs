/*
 * Runs one round. While playing, it counts m_RestTime down, three times faster in game time while
 * Jump is held. It switches to time-over when the count reaches zero, or to game-over when
 * NPCManager reports no survivors. It also starts each entry of m_DisasterList once the elapsed
 * time passes that entry's startTime. After either ending it waits m_RoutineTime seconds and loads
 * Result or TitleScene, and OnGUI shows the time, the survivor count and the ending text.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavaRen;
using PelmeVo;

public class GameManager : MonoBehaviour {
	public float m_RoutineTime;			// 現在のフローの経過時間
	public float m_RestTime = 120f;		// 滅亡までの猶予
	private float m_DefaultTime;		// デフォルトの滅亡までの時間
 
	[System.Serializable]
	public struct DisasterData{
		public Disaster disaster;
		public float startTime;
	};

	[SerializeField]
	public List<DisasterData> m_DisasterList = new List<DisasterData>();

	public enum GameManagerStatus{
		STAT_PLAYING,	// プレイ中
		STAT_TIMEOVER,	// 制限時間オーバー
		STAT_GAMEOVER,	// 人類滅亡
	};

	/// <summary>
	/// Defaults to STAT_PLAYING, the first enum value.
	/// </summary>
	private GameManagerStatus m_GameStat;

 	private int m_DisasterIndex = 0;

	// Use this for initialization
	void Start () {
		// Keeps the starting value so Update can derive elapsed time as m_DefaultTime minus
		// m_RestTime.
		m_DefaultTime = m_RestTime;
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_GameStat){
		case GameManagerStatus.STAT_PLAYING:
			if (Input.GetButton ("Jump"))
				Time.timeScale = 3.0f;
			else
				Time.timeScale = 1.0f;
			//滅亡までの時間
			m_RestTime -= Time.deltaTime;
			// Clamps to zero and restores a time scale of 1, so the 3-second wait before loading
			// runs at normal speed.
			if(m_RestTime <= 0.0f){
				m_RestTime = 0.0f;
				Time.timeScale = 1.0f;
				m_GameStat = GameManagerStatus.STAT_TIMEOVER;
				m_RoutineTime = 3.0f;
			}
            // 全滅処理
			if (SingletonMonoBehaviour<NPCManager>.Instance.CurrentCount <= 0)
            {
                // This check runs after the time-over check, so when both happen in the same
                // frame, game-over wins.
                m_GameStat = GameManagerStatus.STAT_GAMEOVER;
				Time.timeScale = 1.0f;
                m_RoutineTime = 3.0f;
            }

			// 次の災害が来るタイミングになってる
			if(m_DisasterIndex < m_DisasterList.Count){
				float offsetTime = m_DefaultTime - m_RestTime;
				DisasterData disaster = m_DisasterList[m_DisasterIndex];
				if( offsetTime > disaster.startTime ){
					disaster.disaster.activateDisaster();
					m_DisasterIndex++;
				}

			}
			break;
		case GameManagerStatus.STAT_TIMEOVER:
			m_RoutineTime -= Time.deltaTime;
			if( m_RoutineTime <= 0.0f )
				Application.LoadLevel("Result");
			break;
		case GameManagerStatus.STAT_GAMEOVER:
			m_RoutineTime -= Time.deltaTime;			
			if( m_RoutineTime <= 0.0f )
				Application.LoadLevel("TitleScene");
			break;
		default:
			break;
		}
	}


	void OnGUI()
 	{
		// 時間の表示
		GUIStyle myStyle = new GUIStyle();
		myStyle.alignment = TextAnchor.UpperCenter;
		myStyle.fontSize = 20;

		GUI.Label(new Rect(0, 10, Screen.width, 100), "Time to Catastrophe:" + getRestTime().ToString("F2"), myStyle);
		GUI.Label(new Rect(0, 32, Screen.width, 100), "Survivors of Mankind:" + SingletonMonoBehaviour<NPCManager>.Instance.CurrentCount.ToString(), myStyle);

		// ゲームオーバー系テキスト表示
        if (isGameOver())
        {
            myStyle.fontSize = 50;

            int y = Screen.height / 2;

            GUI.Label(new Rect(0, y, Screen.width, 100), "Extinction...", myStyle);
        }
        else if (isTimeOver())
        {
            myStyle.fontSize = 50;
            
            int y = Screen.height / 2;

            GUI.Label(new Rect(0, y, Screen.width, 100), "The End of the World", myStyle);
        }
 	}

	public bool isTimeOver(){
		return m_GameStat == GameManagerStatus.STAT_TIMEOVER;
	}

	public bool isGameOver(){
		return m_GameStat == GameManagerStatus.STAT_GAMEOVER;
	}

	public bool isGameFinish(){
		return isTimeOver() || isGameOver();
	}

	public float getRestTime(){
		return m_RestTime;
	}
}
