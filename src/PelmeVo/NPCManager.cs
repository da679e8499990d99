/*
 * Acts as a singleton that owns the scene's NPCs. In Awake it builds the waypoint graph from every
 * Waypoint object, then spawns the configured number of NPCs per type as its children on random
 * waypoints. It counts survivors by scanning those children for NPCAI that are not dead, and
 * GameManager reads that count to detect extinction. When GameManager reports time-over, it writes
 * one NPCScore per type into a static list for the result screen. PlaySE plays a random clip on an
 * idle AudioSource and adds a new source when all are busy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuavaRen;

namespace PelmeVo
{
	/// <summary>
	/// NPCの一括管理クラス
	/// </summary>
	[AddComponentMenu("Caldarex/NPCManager")]
    public class NPCManager : SingletonMonoBehaviour<NPCManager>
    {

		/// <summary>
		/// Because the list is static, it survives Application.LoadLevel into the Result scene;
		/// Awake clears it at the start of each play.
		/// </summary>
		static List<NPCScore> s_scoreList = new List<NPCScore>();

		// 最初に配置しておくNPCの情報
		[System.Serializable]
		private class SetNPCInfo
		{
			[SerializeField]
			public ENPCType m_type;
			[SerializeField]
			public int m_count;
		};

		// 初期生成用のNPCの数
		[SerializeField]
		List<SetNPCInfo> m_npcResourceList = new List<SetNPCInfo>();

		// 初期化完了してるか
		bool m_initalized;

		// ゲームに通知
		GameManager m_gameManager = null;

		// スコア確定したか
		bool m_appliedScore = false;

		// SEリスト
		[SerializeField]
		List<AudioClip> m_audioClipList = new List<AudioClip>();

		[SerializeField]
		List<AudioSource> m_audioSourceList = new List<AudioSource>();

		// 現在のNPCの数
		public int CurrentCount
        {
            // Until Start sets m_initalized, this returns the configured total instead of counting
            // children; for example, entries of 5 and 3 give 8.
            get { return m_initalized ? this.CurrentNPCList.Count : this.InitializeCount; }
        }

		public static List<NPCScore> ScoreList
		{
			get { return s_scoreList; }
			private set { s_scoreList = new List<NPCScore>(value); }
		}

		// 初期化時のNPCの数
		public int InitializeCount
		{
			get
			{
				int count = 0;

				foreach(SetNPCInfo info in m_npcResourceList)
				{
					count += info.m_count;
				}

				return count;
			}
		}

		// 現在のNPCリスト
		private List<NPCAI> CurrentNPCList
		{
			get
			{
        		List<NPCAI> list = new List<NPCAI>(GetComponentsInChildren<NPCAI>());

				// Dead NPCs remain children until their dead timer destroys them, so they are
				// filtered out here.
				return list.FindAll(npc => !npc.IsDead);
			}
		}

		// NPCの移動経路
		private List<WaypointNode> m_nodeList = new List<WaypointNode>();


		/// <summary>
		/// WaypointNodeリスト
		/// </summary>
		public List<WaypointNode> WaypointNodeList
		{
			get
			{
				// Each call returns a new list, but the WaypointNode objects in it are the same
				// ones every NPC shares.
				return new List<WaypointNode>(m_nodeList);
			}
		}


		[SerializeField]
		NPCAI m_npcPrefab;		// NPCのプレハブ

	    // Use this for initialization
		protected override void Awake()
		{
			base.Awake();

			s_scoreList.Clear();

			// ウェイポイントのノードを登録
			RegistryNode();

			// NPCを配置
			SetInitializeNPC();
		}
	
		// Use this for initialization
		void Start()
		{
			m_gameManager = GameObject.FindObjectOfType<GameManager>();

			m_initalized = true;
        }
	
		// Update is called once per frame
		void Update()
		{
			// スコア確定処理
			if ((m_appliedScore == false) && (m_gameManager.isTimeOver()))
			{
				// 結果を伝える
				m_appliedScore = true;
				// m_appliedScore makes this run only once, on the first frame of time-over; a
				// game-over by extinction records no scores.
				ApplyResult();
			}

        }

		// 終了処理
		protected override void OnDestroy()
        {
			base.OnDestroy();
        }

		/// <summary>
		/// SE再生
		/// </summary>
		public void PlaySE()
		{
			// SEランダム
			AudioClip clip = m_audioClipList[Random.Range(0, m_audioClipList.Count)];

			// 空いているAudioSourceを探す
			AudioSource source = m_audioSourceList.Find(audio => !audio.isPlaying);

			// Sources are reused once they finish playing, so the pool grows only to the number of
			// sounds playing at the same time.
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
				m_audioSourceList.Add(source);
			}

			source.clip = clip;
			source.loop = false;
			source.pitch = 1.0f;
			source.Play();
		}

		/// <summary>
		/// ウェイポイントを登録
		/// </summary>
		private void RegistryNode()
		{
			m_nodeList.Clear();

			Waypoint[] pointList = FindObjectsOfType<Waypoint>();

			foreach (Waypoint point in pointList)
			{
				m_nodeList.Add(new WaypointNode(point));
			}

			// 循環参照の部分
			foreach (WaypointNode node in m_nodeList)
			{
				// 経路をすべて回す
				foreach (Waypoint connect in node.m_waypoint.m_LinkedPointList)
				{
					// Each node gets edges only for the links its own Waypoint lists, matched to
					// nodes by waypoint.
					node.m_connect.Add(m_nodeList.Find(info => info.m_waypoint == connect));
				}
			}

		}

		/// <summary>
		/// NPCの初期化
		/// </summary>
		private void SetInitializeNPC()
		{
			// 一覧すべてをループして置いていく
			foreach (SetNPCInfo info in m_npcResourceList)
			{
				for (int count = 0; count < info.m_count; ++count)
				{
					NPCAI npc = Instantiate(m_npcPrefab) as NPCAI;

					Waypoint point = GetWaypointInRandom();

					npc.Initialize(info.m_type, point, WaypointNodeList);

					// Parenting the NPC to the manager is what lets CurrentNPCList find it with
					// GetComponentsInChildren.
					GameUtility.AttachParentGameObject(npc.transform, transform);
				}
			}

		}

		/// <summary>
		/// ランダムのウェイポイントを取得
		/// </summary>
		private Waypoint GetWaypointInRandom()
		{
			int count = m_nodeList.Count;

			// With no waypoints the NPC receives null, and CurrentWaypoint leaves it at the
			// position it was spawned at.
			if (count == 0) return null;
			if (count == 1) return m_nodeList[0].m_waypoint;

			int index = Random.Range(0, count);

			return m_nodeList[index].m_waypoint;

		}

		/// <summary>
		/// 結果配置用
		/// </summary>
		private void ApplyResult()
		{
			List<NPCScore> list = new List<NPCScore>();

        	// 全ての種類を回す
			foreach (ENPCType type in System.Enum.GetValues(typeof(ENPCType)))
			{
				// 生き残りを回す
				List<NPCAI> workNpcList = CurrentNPCList.FindAll(npc => npc.NPCType == type);

				// Every enum value gets an entry, even when it has zero survivors.
				int count = workNpcList.Count;

				NPCScore scoreInfo = new NPCScore();

				scoreInfo.m_type = type;
				scoreInfo.m_count = count;
				scoreInfo.m_baseScore = SingletonJava<NPCParameterManager>.Instance.FindNPCData(type).m_score;

				list.Add(scoreInfo);
			}

			s_scoreList = list;
		}
	}
}
