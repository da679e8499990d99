/*
 * Keeps one TMyClass component in a static slot. Awake claims the slot or destroys the whole
 * GameObject of any later duplicate, and OnDestroy frees the slot only for its owner.
 * CreateInstance returns the existing instance, or else searches the scene, or else adds the
 * component to the given parent or to a new object named after the type.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/**
 * MonoBehaviourを使ったシングルトン.
 * シーンにコンポーネントを付けなきゃだめならAwakeで初期化する。
 * 張り付け不要ならCreateInstanceで生成してください。
 * DontDestroyOnLoadを使いされすぎて、後から追えなくなるので、
 * 実装しないようにしています。
 */
namespace QuavaRen{
	public class SingletonMonoBehaviour<TMyClass> : MonoBehaviour where TMyClass : MonoBehaviour {
		private static TMyClass s_instance;
		public static TMyClass Instance {
			get {
				return s_instance;
			}
			private set {
				s_instance = value;
			}
		}
		public static bool HasInstance {
			get {
				return (Instance != null);
			}
		}
		
		protected virtual void Awake(){
			if(Instance != null) {
				Object.Destroy(gameObject);
				return;
			}
			Instance = GetComponent<TMyClass>();
		}
		protected virtual void OnDestroy() {
			if( this == Instance) {
				Instance = null;
			}
		}
		// インスタンスを生成する場合
		// 親Objectのやつも作る場合
		public static TMyClass CreateInstance(GameObject i_parent = null){
			if(Instance != null) {
				return Instance;
			}
			
			// シーン中から探す
			Instance = FindObjectOfType(typeof(TMyClass)) as TMyClass;
			if(Instance != null) {
				return Instance;
			}
			
			// 生成
			GameObject gameObj = i_parent ?? new GameObject(typeof(TMyClass).Name);
			Instance = gameObj.AddComponent<TMyClass>();
			return Instance;
		}
		// 終了時に破棄する場合
		public static void DestroyInstance(){
			if(Instance == null){
				return;
			}
			GameObject gameObj = Instance.gameObject;
			Object.Destroy(gameObj);
			Instance = null;
		}
		// インスタンス生成時にファイルの中から取ってくる場合
		protected static GameObject CreateObjectFromResource(string i_resPath){
			return CreateObjectFromResource(i_resPath, (path) => Object.Instantiate(Resources.Load(path)) as GameObject);
		}
		protected static GameObject CreateObjectFromResource(string i_resPath, Func<string, GameObject> i_instantiateFunc){
			
			// When an instance already exists, its GameObject is returned and nothing is loaded;
			// otherwise the new object is only renamed, and this method does not set Instance.
			if(Instance != null) {
				return Instance.gameObject;
			}
			GameObject gameObj = i_instantiateFunc(i_resPath);
			gameObj.name = typeof(TMyClass).Name;
			return gameObj;
		}
	};	
}
