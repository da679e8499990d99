/*
 * ScriptableObject asset listing NPCData per type; FindNPCData returns the first entry matching
 * the type, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelmeVo
{
	/// <summary>
	/// NPCのパラメータ一式
	/// </summary>
	public class NPCParameter : ScriptableObject
	{
		[SerializeField]
		List<NPCData> m_paramList = new List<NPCData>();

		public NPCData FindNPCData(ENPCType i_type)
		{
			return m_paramList.Find(param => param.m_type == i_type);
		}

	}
}
