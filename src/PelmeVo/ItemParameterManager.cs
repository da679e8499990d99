/*
 * Loads the item parameter asset from Resources in its constructor and forwards lookups by item
 * type to it.
 */
using UnityEngine;

namespace PelmeVo
{
	public class ItemParameterManager : QuavaRen.SingletonJava<ItemParameterManager>
	{
		private ItemParameter m_parameter;

		protected ItemParameterManager()
		{
			m_parameter = Resources.Load("Parameter/ItemParameter") as ItemParameter;
		}

		// 指定したタイプのパラメータを取得する
		public ItemData FindData( EItemType i_type )
		{
			return m_parameter.FindData(i_type);
		}
	}
}
