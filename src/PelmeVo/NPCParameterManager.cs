/*
 * Loads the NPCParameter asset from Resources once, in its constructor, and forwards type lookups
 * to it for NPCAI and NPCManager through SingletonJava's Instance.
 */
using UnityEngine;
using QuavaRen;

namespace PelmeVo
{
	/// <summary>
	/// NPCパラメータ一括管理
	/// </summary>
	public class NPCParameterManager : SingletonJava<NPCParameterManager>
	{
		private NPCParameter m_parameter;

		protected NPCParameterManager()
		{
			// データを一式読み込む
			m_parameter = Resources.Load("Parameter/NPCParameter") as NPCParameter;
		}

		/// <summary>
		/// 指定したタイプのNPCのパラメータを返す
		/// </summary>
		public NPCData FindNPCData(ENPCType i_type)
		{
			return m_parameter.FindNPCData(i_type);
		}

	}
}
