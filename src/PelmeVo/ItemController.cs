using UnityEngine;
using System.Collections.Generic;

namespace PelmeVo
{
	// アイテム出現ゲーム
	[AddComponentMenu("Caldarex/ItemController")]
	public class ItemController : QuavaRen.SingletonMonoBehaviour<ItemController>
	{
		[SerializeField] private Item m_itemPrefab;
		[SerializeField] private int m_slotMax = 4;
		[SerializeField] private List<EItemType> m_itemSlot = new List<EItemType>();
		
		private EItemType? m_hold;	// 保持中

		// Getter && Setter.

		// AIに利用する
		// どのアイテムが出現する可能性があるか知らせる
		public EItemType[] ItemSlot
		{
			// Returns a copy, so callers cannot change the queue through it.
			get	{ return m_itemSlot.ToArray(); }
		}


		// MonoBehaviour methods.

		// 起動時呼ばれる
		protected override void Awake()
		{
			base.Awake();

			// アイテムのスロットを埋める
			for( int i=0; i<m_slotMax; ++i )
			{
				// Fills the queue to m_slotMax entries; any serialized entries stay in front of
				// these.
				AddSlotItem();
			}
		}

		// 起動中、最初のUpdate前
		private void Start()
		{

		}

		// 更新(フレームごと)
		private void Update()
		{
		}

		// 破棄時呼ばれる
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		// Action methods.

		// OP1
		public void PopItem( Vector3 i_pos )
		{
			// Items live on the z = 0 plane whatever depth the caller passes.
			i_pos.z = 0f;

			// スロットから1要素をアイテムを生成する
			EItemType type = PopItemSlot();

			// スロットに1アイテム追加する
			AddSlotItem();

			Item item = LoadItem(type);
			item.transform.position = i_pos;
		}

		// OP2
		// アイテムを拾う
		public void Hold()
		{
			// Throws if the queue is empty; Awake with m_slotMax of zero leaves it empty.
			EItemType type = PopItemSlot();	// 拾ったアイテムタイプを取得

			// すでに持っているアイテムがあるかどうか
			if( !m_hold.HasValue )
			{
				// ないので新しく持つ
				m_hold = type;

				// アイテムは消えたので補充する
				AddSlotItem();
			}
			else
			{
				// 先に拾ったアイテムを取り出しておく
				EItemType sHold = m_hold.GetValueOrDefault();

				// かっさらう
				m_hold = type;

				// 元々StockしていたItem拾ったのでそこにねじ込む
				m_itemSlot.Insert(0, sHold);
			}
		}

		// スロットにアイテムを1個追加する
		private void AddSlotItem()
		{
			System.Array values = System.Enum.GetValues(typeof(EItemType));
			// The upper bound is exclusive for ints, so this picks an index from 0 to values.Length-1.
			int index = Random.Range(0, values.Length);
			// Casting the index only works while the enum values run 0, 1, 2 with no gaps.
			AddSlotItem((EItemType) index);
		}

		// スロットにアイテムを1個追加する
		private void AddSlotItem( EItemType i_type )
		{
			m_itemSlot.Add(i_type);
		}

		// スロットから1つ引っ張り出す
		private EItemType PopItemSlot()
		{
			EItemType type = m_itemSlot[0];	// スロットの先頭から引き抜く
			m_itemSlot.RemoveAt(0);

			return type;
		}

		// アイテムを出力する
		private Item LoadItem( EItemType i_type )
		{
			Item item = Instantiate(m_itemPrefab) as Item;
			item.Initialize(i_type);

			return item;
		}

		[ContextMenu("PopItem")]
		private void RandomPopItem()
		{
			Vector3 pos = Vector3.zero;
			// Spawns within x -7..7 and y -3..3 around the origin.
			pos.x = Random.Range(-7f, 7f);
			pos.y = Random.Range(-3f, 3f);

			PopItem(pos);
		}
	}
    
}
