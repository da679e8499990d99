/*
 * Controls one NPC with an FSMState of idle, escape, favorite and dead states, each registered
 * with begin and end callbacks and ticked from Update. NPCManager calls Initialize right after
 * instantiating the NPC; it loads the type's parameters, spawns the model and places the NPC on a
 * waypoint. Idle waits on a timer, picks a random waypoint and plans a path with a breadth-first
 * search over shared WaypointNode objects; escape then walks that path one waypoint at a time.
 * Touching an item of a favorite type makes the NPC follow it, and touching a Disaster-tagged
 * collider kills it: it floats upward and is destroyed after a delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuavaRen;

namespace PelmeVo
{
	/// <summary>
	/// NPCのAIを決めるクラス
	/// その他たまにNPCの色々なパラメータの取得を提供する
	/// </summary>
	[AddComponentMenu("Caldarex/NPC/NPCAI")]
	public class NPCAI : MonoBehaviour
    {

		// NPCデフォルトレイヤー
		static readonly int s_defaultLayer = 10;

		// 死亡中の時間
		[SerializeField]
		Timer m_deadTimer = new Timer(3.0f);

		// SEを流す間隔
		[SerializeField]
		Timer m_seTimer = new Timer(0.0f);

		// 死亡中の上昇速度
		[SerializeField]
		float m_deadSpeed = 0.5f;

		// 好物への向かう速度
		[SerializeField]
		float m_favoriteSpeed = 0.5f;

		// 災害タグ
		static readonly string s_disasterTag = "Disaster";
		static readonly int s_disasterTagHash = s_disasterTag.GetHashCode();

		[SerializeField]
		ENPCType m_type;	// NPCの種類
		[SerializeField]
		float m_moveSpeed;	// 移動速度
		[SerializeField]
		int m_score;		// スコア

		// 現在地点
		[SerializeField]
		Waypoint m_currentWaypoint = null;

		public ENPCType NPCType { get { return m_type; } }
		public int Score { get { return m_score; } }

		// NPCが移動するためのチェックポイント
		[SerializeField]
		List<Waypoint> m_moveWaypointList = new List<Waypoint>();

		/// <summary>
		/// 死亡中かどうか
		/// </summary>
		public bool IsDead { get { return m_fsmState.IsCurrent(State_Dead); } }

		// NPCの行動ステート
		FSMState m_fsmState = new FSMState();

		// 移動タイマー
		[SerializeField]
		QuavaRen.Timer m_moveTimer;

		// 目的地のトランスフォーム
		[SerializeField]
		Transform m_targetTransform;

		// 好きなアイテム
		[SerializeField]
		Item m_targetItem;

		// アニメーター
		Animator m_animator;

		// 経由点情報
		List<WaypointNode> m_waypointNodeList = new List<WaypointNode>();

		// 好きなアイテム一覧
		List<EItemType> m_favoriteItemList = new List<EItemType>();

		/// <summary>
		/// 現在のウェイポイント
		/// </summary>
		Waypoint CurrentWaypoint
		{
			get { return m_currentWaypoint; }
			set
			{
				m_currentWaypoint = value;

				// A null waypoint leaves the NPC where it is; otherwise the NPC snaps onto the
				// waypoint's position.
				if (value != null)
				{
					this.Position = value.transform.position;
				}
			}
		}

		/// <summary>
		/// 位置情報
		/// </summary>
		Vector3 Position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>
		/// 目的地の場所
		/// </summary>
		Vector3 TargetPosition
		{
			get { return m_targetTransform.position; }
			set { m_targetTransform.position = value; }
		}

		/// <summary>
		/// 目的地のアイテム
		/// </summary>
		Item TargetItem
		{
			get { return m_targetItem; }
			set
			{
				m_targetItem = value;
				// Keeps m_targetTransform in step with the item, so ExistTarget and TargetPosition
				// follow whatever TargetItem is set to.
				m_targetTransform = value != null ? value.transform : null;
			}
		}

		/// <summary>
		/// 移動量
		/// </summary>
		float DeltaSpeed
		{
			get
			{
				// The favorite state uses m_favoriteSpeed and every other state uses m_moveSpeed;
				// for example, a speed of 2 at a deltaTime of 0.016 gives 0.032 units this frame.
				float moveSpeed = m_fsmState.IsCurrent(State_Favorite) ? m_favoriteSpeed : m_moveSpeed;

				return moveSpeed * Time.deltaTime;
			}
		}

		/// <summary>
		/// 死亡中の移動量
		/// </summary>
		float DeltaDeadSpeed
		{
			get { return m_deadSpeed * Time.deltaTime; }
		}

		/// <summary>
		/// 目的地が存在するか
		/// </summary>
		bool ExistTarget
		{
			get
			{
				return m_targetTransform != null;
			}
		}

		// Use this for initialization
		void Awake()
		{
			// ステートを登録
			RegistryState();

        }

		// Use this for initialization
		void Start()
		{
	        // Start runs after Initialize, which NPCManager calls right after Instantiate, so idle
	        // begins with the speeds and the waypoint already set.
	        m_fsmState.ChangeState(State_Idle);

        }

		// Update is called once per frame
		void Update()
		{
	        m_fsmState.Update();

        }

		// 終了処理
		void OnDestroy()
		{

		}

		void OnTriggerEnter2D(Collider2D i_other)
		{
			if (IsDead) return;		// 死亡中はスルー
			
			int tagHash = i_other.tag.GetHashCode();

			// Disasterタグの場合は死亡
			if (tagHash == s_disasterTagHash)
			{
				Death();
				return;
			}
			
			// While the NPC is already following an item, new item contacts are ignored; otherwise
			// only an item whose type is in m_favoriteItemList becomes the target.
			if (!m_fsmState.IsCurrent(State_Favorite))
			{
				Item item = i_other.GetComponent<Item>();

				
				if (item == null) return;

				if (m_favoriteItemList.FindAll(type => type == item.ItemType).Count > 0)
				{
					TargetItem = item;
					m_fsmState.ChangeState(State_Favorite);
				}
			}
		}

        /// <summary>
		/// 初期化
        /// </summary>
        public void Initialize(ENPCType i_type, Waypoint i_waypoint, List<WaypointNode> i_nodeList)
        {
            // Copies this type's values from the NPCParameter asset; the favorite types are copied
            // into a new list, separate from the asset's array.
            NPCData data = QuavaRen.SingletonJava<NPCParameterManager>.Instance.FindNPCData(i_type);

            m_type = data.m_type;
			m_moveSpeed = data.m_speed;
			m_favoriteSpeed = data.m_favoriteSpeed;
			m_score = data.m_score;
			m_favoriteItemList = new List<EItemType>(data.m_favoriteItemList);

			GameObject model = Instantiate(data.m_model) as GameObject;
			
			QuavaRen.GameUtility.AttachParentGameObject(model.transform, transform);

			m_animator = model.GetComponentInChildren<Animator>();

			SpriteRenderer spriteRenderer = model.GetComponentInChildren<SpriteRenderer>();
			
			if (spriteRenderer != null)
			{
				// Draw order rises with the type's enum value; for example, type 2 sorts at 12,
				// above type 0 at 10.
				spriteRenderer.sortingOrder = s_defaultLayer + (int)this.NPCType;
			}

			if (rigidbody2D != null)
			{
				rigidbody2D.mass = data.m_mass;
			}

			var circle = GetComponent<CircleCollider2D>();

			if (circle != null)
			{
				circle.radius = data.m_collisionSize;
			}

			// Goes through the property, which also moves the NPC onto the waypoint.
			this.CurrentWaypoint = i_waypoint;
			// The list object is a copy, but its WaypointNode objects are the same for every NPC,
			// so each search overwrites their cost and m_toGoal fields.
			m_waypointNodeList = i_nodeList;
        }

		/// <summary>
		/// ウエイポイントの中で経路探索する
		/// </summary>
		void MoveTargetWaypoint(Waypoint i_targetPoint)
		{
			// The search runs breadth-first outward from the target. m_cost counts hops to the
			// target, and m_toGoal points to the neighbour one hop closer, so following m_toGoal
			// from the current node spells out the path.
			List<WaypointNode> processList = new List<WaypointNode>();
			List<WaypointNode> markedList = new List<WaypointNode>();

			// Clears the costs and links left by the previous search, which may have been made by
			// another NPC.
			m_waypointNodeList.ForEach(node => node.Reset());

			WaypointNode targetNode = m_waypointNodeList.Where(node => node.m_waypoint == i_targetPoint).FirstOrDefault();

			targetNode.m_cost = 0;

			processList.Add(targetNode);

			// ステップ
			while (processList.Count > 0)
			{
				// すべての対象ノードを回す
				foreach (WaypointNode node in processList)
				{
					// コストを比べる
					foreach(WaypointNode next in node.m_connect)
					{
						int cost = node.m_cost + 1;								// 次の地点に行くためのコスト
						int nextCost = next.m_cost;								// 次の地点のコスト

						// A cost of -1 marks an unvisited node, and a node is rewritten only when
						// reached in fewer hops, so the loop ends once a round changes nothing.
						// For example, if A links to B and B links to C, searching toward A sets
						// A=0, then B=1, then C=2 with C.m_toGoal=B.
						if ((nextCost == -1) || (nextCost > cost))
						{
							// 処理中の地点よりコストが高いので書き換える
							next.m_cost = cost;									// 地点情報書き換え
							next.m_toGoal = node;								// ゴールに行く地点

							markedList.Add(next);								// 書き換えた地点情報
						}
					}
				}

				// 処理した地点を消す
				processList.Clear();

				// 処理中リストを更新する
				processList.AddRange(markedList);

				markedList.Clear();
			}

			// 道を作成
			WaypointNode currentNode = m_waypointNodeList.Where(node => node.m_waypoint == CurrentWaypoint).FirstOrDefault();

			m_moveWaypointList.Clear();

			// The path starts with the waypoint the NPC already stands on and ends at the target.
			// If the current node was never reached, its m_toGoal is null and only the current
			// waypoint is added.
			for (WaypointNode node = currentNode; node != null; node = node.m_toGoal)
			{
				m_moveWaypointList.Add(node.m_waypoint);
			}

		}

		void Death()
		{
			// Prevents re-entering the dead state, which would rerun State_Dead_Begin and restart
			// its timers.
			if (!m_fsmState.IsCurrent(State_Dead))
			{
				m_fsmState.ChangeState(State_Dead);
			}
		}

		/// <summary>
		/// ステート登録
		/// </summary>
		void RegistryState()
        {
			m_fsmState.Reset();
			m_fsmState.Registry(State_Idle, State_Idle_Begin, State_Idle_End);
			m_fsmState.Registry(State_Escape, State_Escape_Begin, State_Escape_End);
			m_fsmState.Registry(State_Favorite, State_Favorite_Begin, State_Favorite_End);

			m_fsmState.Registry(State_Dead, State_Dead_Begin, State_Dead_End);
		}

		// ステート待機-開始
		void State_Idle_Begin()
        {
			// 目的地無し
			m_targetTransform = null;
			// The wait restarts every time the NPC enters idle, including after each finished
			// path.
			m_moveTimer.Reset();

		}

		// ステート待機
		void State_Idle()
        {
			// A new path is planned only when none is pending and the timer has elapsed; the
			// random pick may be the waypoint the NPC already stands on.
			if (m_moveWaypointList.Count == 0)
			{
				m_moveTimer.Update();

				if (m_moveTimer.IsElapsed())
				{
					int wayPointIndex = Random.Range(0, m_waypointNodeList.Count);
					
					MoveTargetWaypoint(m_waypointNodeList[wayPointIndex].m_waypoint);
				}
			}

			if (m_moveWaypointList.Count > 0)
			{
				// 動く経路がある
				m_fsmState.ChangeState(State_Escape);
				return;
			}

        }

		// ステート待機-終了
		void State_Idle_End()
        {

        }

		// ステート逃げる-開始
		void State_Escape_Begin()
        {

		}

		// ステート逃げる
		void State_Escape()
        {
			if (m_moveWaypointList.Count == 0)
			{
				m_fsmState.ChangeState(State_Idle);
				return;
			}

			// The NPC always heads for the first remaining waypoint; on arrival that waypoint
			// becomes CurrentWaypoint and is removed from the list.
			Waypoint point = m_moveWaypointList[0];
			Vector3 destination = point.transform.position;

			// 目的地に向かって移動
			this.Position = Vector3.MoveTowards(this.Position, destination, DeltaSpeed);

			// 誤差がほぼ無くなるまで移動したら判定を出す
			if ((destination - this.Position).sqrMagnitude <= float.Epsilon)
			{
				// 地点に着いた
				CurrentWaypoint = point;

				// 移動先リストから削除
				m_moveWaypointList.RemoveAt(0);

				// 目的地が終わったら待機状態に戻す
				if (m_moveWaypointList.Count == 0)
				{
					m_fsmState.ChangeState(State_Idle);
					return;
				}
			}

        }

		// ステート逃げる-終了
		void State_Escape_End()
        {
			// Leaving escape for any state, including favorite or dead, drops the rest of the
			// path, so the next idle phase plans a new one.
			m_moveWaypointList.Clear();
		}

		// ステート好物-開始
		void State_Favorite_Begin()
        {
        }

		// ステート好物
		void State_Favorite()
        {
			// Unity's overloaded null check is also true once the item's GameObject has been
			// destroyed, which sends the NPC back to idle.
			if (TargetItem == null)
			{
				m_fsmState.ChangeState(State_Idle);
				return;
			}

			// 位置を補正
			this.Position = Vector3.MoveTowards(this.Position, TargetItem.transform.position, DeltaSpeed);
			
		}

		// ステート好物-終了
		void State_Favorite_End()
        {
        }

        // ステート死亡-開始
        void State_Dead_Begin()
        {
			m_seTimer.Reset();

			// 死亡アニメーション開始
			m_animator.SetBool("isDead", true);
			m_deadTimer.Reset();

			// コリジョンを無効にする
			if (collider2D != null)
			{
				// With the collider off, the NPC gets no further trigger contacts.
				collider2D.enabled = false;
			}
		}

		// ステート死亡
		void State_Dead()
        {
			m_seTimer.Update();

			if (m_seTimer.IsElapsed())
			{
				m_seTimer.Pause();
				// SE調整
				SingletonMonoBehaviour<NPCManager>.Instance.PlaySE();
			}


			m_deadTimer.Update();

			// After m_deadTimer runs out (3 seconds by default) the NPC destroys itself; until
			// then it rises m_deadSpeed units per second.
			if (m_deadTimer.IsElapsed())
			{
				Destroy(gameObject);
				return;
			}

			this.Position += Vector3.up * DeltaDeadSpeed;
		}

		// ステート死亡-終了
		void State_Dead_End()
        {

        }
	}
}
