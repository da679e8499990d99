/*
 * Keeps the side-bar queue of item icons in step with ItemController's ItemSlot. Start builds one
 * icon per slot entry, and a drop or a field click uses the front icon. PutItem converts the
 * screen point to a world point, calls PopItem, plays the sound, removes the front icon and
 * appends an icon for the last entry of the refreshed ItemSlot. SetItemGoals runs after every add
 * or removal, so only the front icon can be dragged.
 */
using UnityEngine;
using System.Collections.Generic;
using PelmeVo;

public class ItemUIManager : MonoBehaviour {

	public static ItemUIManager Instance;
	public GameObject goFieldPanel;
	public GameObject goSideBar;


	public List<GameObject> goItemList;


	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	void Start(){
		goItemList = new List<GameObject>();
		// Without an ItemController the list stays empty, and every later PutItem returns at once.
		if(QuavaRen.SingletonMonoBehaviour<ItemController>.Instance){
			Debug.Log("ItemUIManager: Found ItemController.Instance. Fetching items...");

			//TEST BUTTON HIDE
			GameObject testButton = GameObject.Find("TestButton");
			if(testButton != null){
				testButton.SetActive(false);
			}else{
				Debug.Log("WARNING: No TestButton found.");
			}

			//SET INITIAL THINGS
			foreach(EItemType e in QuavaRen.SingletonMonoBehaviour<ItemController>.Instance.ItemSlot ){
				AddItem(e);
			}
		}
	}

	void Update () {
	
	}

	public void PutItem(Vector3 v3ScreenPos){
		if(goItemList == null || goItemList.Count == 0){
			return;
		}
		// Only the front icon is used; its goal becomes the drop point, so after Kill it glides
		// there while fading out and then destroys itself.
		GameObject obj = goItemList[0];
		if(obj){
			bool bUsed = false;

			EItemType[] currentItems = null;

			if(QuavaRen.SingletonMonoBehaviour<ItemController>.Instance){
				DragScript ds = obj.GetComponent<DragScript>();
				ds.v3GoalPos = v3ScreenPos;

				// 3D Camera Find
				GameObject camObj = GameObject.Find("Main Camera");
				Camera cam = null;
				if(camObj != null){
					cam = camObj.GetComponent<Camera>();
				}else{
					Debug.LogError("ERROR: 'Main Camera' not found!");
				}

				Vector3 v3World = cam.ScreenToWorldPoint(ds.v3GoalPos);

				QuavaRen.SingletonMonoBehaviour<ItemController>.Instance.PopItem(v3World);
				bUsed = true;

				currentItems = QuavaRen.SingletonMonoBehaviour<ItemController>.Instance.ItemSlot;
			}else{
				Debug.LogError("ERROR: No ItemController.Instance!!");

			}



			//アイテム効果発動後数を減らす
			if(bUsed){
				//音を鳴らす
				audio.Play();

				//アイテムを一個削る
				RemoveTop();

				//Main.csからインスタンスを戻してくれるので、それを見て補充
				if(currentItems != null && currentItems.Length > 0){
					// Only the last ItemSlot entry becomes a new icon, so one use adds back at
					// most one icon.
					AddItem( currentItems[currentItems.Length - 1] );
				}else{
					Debug.LogError("ERROR: No items from Belvarix!");
				}
			}

		}
	}

	public void OnClickField(){
		//値を貰う
		Vector3 v3Screen = Input.mousePosition;

		//発動情報をPopに与える
		PutItem(v3Screen);
	}

	public void AddItem(EItemType it){
		string strIconName = "ItemIcon";
		// Types not listed fall back to "ItemIcon".
		if(it == EItemType.RiceBall){
			strIconName = "ItemIcon_Onigiri";
		}else if(it == EItemType.Money){
			strIconName = "ItemIcon_Money";
		}else if(it == EItemType.Rabbit){
			strIconName = "ItemIcon_Usagi";
		}

		Debug.Log("ItemUIManager.AddItem: Adding item type "+it.ToString());
		// Resources.Load finds the prefab by name under a Resources folder; the icon starts at
		// OffScreenPos and slides to its slot goal.
		GameObject icon = (GameObject)Instantiate(Resources.Load(strIconName));
		if(icon == null){
			Debug.LogError("COULD NOT LOAD PREFAB: "+strIconName);
		}
		DragScript ds = icon.GetComponent<DragScript>();

		icon.transform.SetParent(goSideBar.transform);

		icon.transform.position = GameObject.Find("OffScreenPos").transform.position;
		// The first icon added to an empty list is draggable; SetItemGoals sets the same flag
		// again right after.
		if(goItemList.Count > 0){
			ds.bDragEnabled = false;

		}else{
			ds.bDragEnabled = true;
		}


		goItemList.Add(icon);

		SetItemGoals();

	}

	/// <summary>
	/// Indices 0, 1 and 2 map to NowPos, HoldPos and NextPos; only index 0 can be dragged.
	/// </summary>
	public void SetItemGoals(){
		for(int i = 0; i < goItemList.Count; i++){
			string strGoPosName = string.Empty;
			if(i == 0){
				strGoPosName = "NowPos";
			}
			if(i == 1){
				strGoPosName = "HoldPos";
			}
			if(i == 2){
				strGoPosName = "NextPos";
			}

			DragScript ds = goItemList[i].GetComponent<DragScript>();
			if(ds){
				ds.bDragEnabled = (i == 0);
				// Slot positions are read from scene objects by name on every call, so moving
				// those markers moves the slots.
				ds.v3GoalPos = GameObject.Find(strGoPosName).transform.position;
			}
		}
	}

	public void RemoveTop(){
		if(goItemList == null || goItemList.Count == 0){
			return;
		}

		// Kill starts the fade-out and lets the icon destroy itself at its goal, so here it is
		// only dropped from the list, not destroyed.
		GameObject oldTop = goItemList[0];
		DragScript ds = oldTop.GetComponent<DragScript>();
		ds.Kill();
		goItemList.RemoveAt(0);


		SetItemGoals();

	}

	public void TestAddItem(){
		AddItem(EItemType.RiceBall);
	}
}
