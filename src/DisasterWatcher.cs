/*
 * Watches every Disaster found under this object in Start, so disasters added later are not
 * tracked. Each one steps through a state. When its ready timer is at or below 1.5, a warning
 * effect is spawned at its position. Once its 2D collider is enabled, a sound object is created
 * and CameraManager.instans shakes. Only the None and EffectOn cases are handled, so each step
 * fires at most once per disaster.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisasterWatcher : MonoBehaviour{
	public enum EState{
		None,
		EffectOn,
		CollisionOn,
		Off
	}
	public GameObject prefabMeteo;
	public GameObject prefabOyaji;

	public GameObject soundObject;

	private BoxCollider2D[] boxList;
	private CircleCollider2D[] circList;
	private bool[] boxOldStates;
	private bool[] circOldStates;
	private Disaster[] disaster;

	public class WatchInfo{
		public Disaster m_disaster;
		public EState m_flag;
	};

	private List<WatchInfo> watchList = new List<WatchInfo>();


	// Use this for initialization
	void Start () {
		foreach(Disaster d in GetComponentsInChildren<Disaster>()){
			WatchInfo info = new WatchInfo();
			info.m_disaster = d;
			watchList.Add(info);
		}

	}
	
	// Update is called once per frame
	void Update () {
		for(int i = 0, cnt = watchList.Count; i < cnt; i++){
			WatchInfo inf = watchList[i];
			switch(inf.m_flag){
				case DisasterWatcher.EState.None:						
					if(inf.m_disaster.m_ReadyTimer <= 1.5f){
						inf.m_flag = DisasterWatcher.EState.EffectOn;

						//エフェクト投擲
						GameObject want = prefabOyaji;
						// A disaster with a BoxCollider2D gets prefabMeteo; any other gets
						// prefabOyaji.
						if(inf.m_disaster.GetComponent<BoxCollider2D>() != null){
							want = prefabMeteo;
						}
						GameObject effect = (GameObject)Instantiate(want, Vector3.zero, Quaternion.identity);
						// The effect sits under a new parent placed at the disaster, and
						// destroying the parent after 5 seconds removes the effect with it.
						GameObject parent = new GameObject("DisasterParent");
						effect.transform.parent = parent.transform;
						parent.transform.position = inf.m_disaster.transform.position;
						Destroy(parent, 5f);

					}
					break;
				case DisasterWatcher.EState.EffectOn:
					if(inf.m_disaster.collider2D.enabled){
						inf.m_flag = DisasterWatcher.EState.CollisionOn;

						//音を出す
						Instantiate(soundObject);
						//カメラ振動
						CameraManager.instans.AddShake();
					}
					break;
			}
		}
	}
}
