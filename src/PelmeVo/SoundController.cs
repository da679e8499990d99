using UnityEngine;
using QuavaRen;

namespace PelmeVo
{
    /// <summary>
    /// サウンド制御クラス
    /// </summary>
    [AddComponentMenu("Caldarex/SoundController")]
    public class SoundController : SingletonMonoBehaviour<SoundController> {

		// 再生用
		AudioSource m_bgm;

		// 初期化
		protected override void Awake()
		{
			base.Awake();

			// Only the object that is Instance is kept across scene loads, so the music keeps
			// playing through scene changes.
			if (Instance == this)
			{
				DontDestroyOnLoad(gameObject);
			}
		}

        // Use this for initialization
        void Start()
        {
			m_bgm = this.GetComponent<AudioSource>();

			if (m_bgm == null)
			{
				// A component added here has no clip, so Play produces no sound.
				m_bgm = gameObject.AddComponent<AudioSource>();
			}

			m_bgm.Play();
        }
	
		// Update is called once per frame
		void Update()
        {
	
		}

		// 終了処理
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
