/*
 * Holds one NPC type's tunable values, stored as entries of the NPCParameter asset and copied by
 * NPCAI.Initialize; m_score also feeds the result scores.
 */
using UnityEngine;

namespace PelmeVo
{
	/// <summary>
	/// NPCのパラメータ保存用クラス
	/// </summary>
	[System.Serializable]
	public class NPCData
	{
		[SerializeField]
		public ENPCType m_type;
		[SerializeField]
		public float m_speed;
		[SerializeField]
		public float m_favoriteSpeed = 0.5f;
		[SerializeField]
		public int m_score = 100;
		[SerializeField]
		public float m_mass = 1.0f;
		[SerializeField]
		public float m_collisionSize = 1.0f;
		[SerializeField]
		public GameObject m_model;
		[SerializeField]
		public EItemType[] m_favoriteItemList;
		
	}
}
