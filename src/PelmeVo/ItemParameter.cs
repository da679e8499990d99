/*
 * Stores per-item-type settings as serializable records in a ScriptableObject asset and finds one
 * by type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelmeVo
{
	[System.Serializable]
	public class ItemData
	{
		[SerializeField] public EItemType	m_type;
		[SerializeField] public float		m_minTime;
		[SerializeField] public float		m_maxTime;
		[SerializeField] public float		m_collisionSize;
		[SerializeField] public GameObject	m_model;
	}

	public class ItemParameter : ScriptableObject
	{
		[SerializeField] private List<ItemData> m_paramList = new List<ItemData>();

		public ItemData FindData(EItemType i_type)
		{
			// Find returns the first matching record, so later duplicates of a type are ignored;
			// no match gives null.
			return m_paramList.Find(delegate(ItemData param)
			{
				return param.m_type == i_type;
			});
		}
	}
}
