/*
 * Drives one item icon. The drag events move its Image with the pointer, keeping the grab offset,
 * and on release they pass the drop point to ItemUIManager.PutItem. When the icon is not being
 * dragged, Update eases it toward v3GoalPos, and after Kill it destroys the icon once it is within
 * 1 unit of that goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragScript : MonoBehaviour {
	
	[HideInInspector] public Vector3 v3TouchOffset;
	bool bDraggingNow;
	
	public Vector3 v3GoalPos;
	public bool bDragEnabled;
	public bool bKillAtGoal;

	// Use this for initialization
	void Start () {
		bDraggingNow = false;

		Animator anim = GetComponent<Animator>();
		anim.SetTrigger("FadeInTrigger");
	}
	
	// Update is called once per frame
	void Update () {
		if(bDraggingNow == false){
			// A goal of exactly zero is skipped, so the icon stays put; otherwise each frame
			// covers 20% of the remaining distance.
			if(v3GoalPos != Vector3.zero)
				transform.position = Vector3.Lerp( transform.position, v3GoalPos, 0.2f);

			if(bKillAtGoal && Vector3.Distance(transform.position, v3GoalPos) < 1f){
				DestroyImmediate(gameObject);
			}
		}
	}

	void UseItem(Vector3 v3Pos){



	}
	public void OnDragStartEvent(Image img){
		if(bDraggingNow || !bDragEnabled)
			return;

		Vector3 v3TouchScreenPos = Input.mousePosition;
		Vector3 v3ImagePos = img.rectTransform.position;
		// The offset between the pointer and the image centre keeps the image from jumping under
		// the cursor while it is dragged.
		v3TouchOffset = v3TouchScreenPos - v3ImagePos;
		Debug.Log("Drag start Offset="+v3TouchOffset);
		bDraggingNow = true;
	}


	public void OnDragEvent(Image img){
		if(!bDraggingNow)
			return;
		img.rectTransform.position = Input.mousePosition - v3TouchOffset;


	}

	public void OnDragEndEvent(Image img){
		if(!bDraggingNow)
			return;
		Debug.Log("Drag end");
		ItemUIManager.Instance.PutItem(Input.mousePosition - v3TouchOffset);
		bDraggingNow = false;
	}

	public void Kill(){
		bKillAtGoal = true;
		bDragEnabled = false;
		Animator anim = GetComponent<Animator>();
		anim.SetTrigger("FadeOutTrigger");
	}


}
