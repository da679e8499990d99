/*
 * Runs the lifetime of a spawned item. m_existTimer counts down and destroys the object when it
 * expires. Once the remaining share of that time is at or below m_canFlashPercent, m_flashTimer
 * toggles the model's visibility each period. Initialize takes the type, a random lifetime range,
 * the model and the collider radius from ItemParameterManager.
 */
using System;
using UnityEngine;
using QuavaRen;

namespace PelmeVo{
	[AddComponentMenu("Caldarex/Item")]
	public class Item : MonoBehaviour{
		//種類
		[SerializeField] EItemType m_type;
		public EItemType ItemType { get { return m_type; } private set { m_type = value; } }
		//ゲームオブジェクト(アクティブ状態制御用)
		[SerializeField] GameObject m_modelParent;
		bool Visible {
			get { return (m_modelParent != null ) ? m_modelParent.activeInHierarchy : true; }
			set { if ( m_modelParent != null ) m_modelParent.SetActive(value); }
		}
		//残存時間
		[SerializeField] QuavaRen.Timer m_existTimer = new QuavaRen.Timer(10f);
		//点滅可能時間(パーセント)
		[SerializeField] float m_canFlashPercent = 0.2f;
		//点滅タイマー
		[SerializeField] QuavaRen.Timer m_flashTimer = new QuavaRen.Timer(0.1f);
		/// <summary>
		/// With the default 0.2 and a 10 second life, 1 - TimePercent equals timeLeft/10, so
		/// flashing starts when 2 seconds or less remain.
		/// </summary>
		bool CanFlash { get { return ((1.0f - m_existTimer.TimePercent) <= m_canFlashPercent); } }

		// Use this for initialization
		void Awake() {
		}
		void Start () {
			m_flashTimer.Pause();
			m_existTimer.Reset();
		}
		// Update is called once per frame
		void Update () {
			m_existTimer.Update();
			if ( m_existTimer.IsElapsed() ){ // 経過時間が膨大だったので破棄
				UnityEngine.Object.Destroy(gameObject);
				return;
			}
			
			if(!m_flashTimer.Active && this.CanFlash){ // 点滅開始
				m_flashTimer.Resume();
			}
			m_flashTimer.Update();
			if ( m_flashTimer.IsElapsed() ){ // 点滅状態の切り替え
				Visible = !Visible;
				m_flashTimer.Reset();
			}
		}
		void OnDestroy() {
		}
		
		public void Initialize(EItemType i_type) {
			ItemData data = SingletonJava<ItemParameterManager>.Instance.FindData( i_type );
			m_type = i_type;
			m_existTimer = new QuavaRen.Timer(data.m_minTime, data.m_maxTime);
			GameObject model = UnityEngine.Object.Instantiate( data.m_model ) as GameObject;
			GameUtility.AttachParentGameObject( model.transform, m_modelParent.transform );
			CircleCollider2D col = GetComponent<CircleCollider2D>();
			if(col != null){
				col.radius = data.m_collisionSize;
			}

		}

	}
}
