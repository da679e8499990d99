using System.Collections.Generic;

namespace PelmeVo
{
	/// <summary>
	/// 経路探索用のウェイポイント
	/// </summary>
	public class WaypointNode
	{
		public Waypoint m_waypoint;				// ウェイポイント
		/// <summary>
		/// -1 means not reached yet. Otherwise it is the hop count to the search target.
		/// </summary>
		public int m_cost = -1;					// 探索コスト

		/// <summary>
		/// Next node toward the target. Null at the target itself and on unreached nodes.
		/// </summary>
		public WaypointNode m_toGoal;			// ゴールに近い地点

		public List<WaypointNode> m_connect = new List<WaypointNode>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WaypointNode(Waypoint i_point)
		{
			m_waypoint = i_point;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Reset()
		{
			m_cost = -1;
			m_toGoal = null;

		}

	}
}
