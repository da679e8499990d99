/*
 * Static helpers for reparenting transforms and clearing their children; the GameObject overloads
 * forward to the Transform ones, and null input does nothing.
 */
using System;
using UnityEngine;


namespace QuavaRen{
	public static class GameUtility{
		
		// 古い自分に親を設定する.
		public static void AttachParentGameObject(GameObject io_child, GameObject i_parent){
			if((io_child == null) || (i_parent == null)){
				return;
			}
			
			AttachParentGameObject(io_child.transform, i_parent.transform);
		}
		public static void AttachParentGameObject(Transform io_child, Transform i_parent){
			if((io_child == null) || (i_parent == null)){
				return;
			}
			// Local position, scale and rotation are saved and written back after parenting, so
			// the child keeps its old local offsets under the new parent rather than its world
			// pose.
			Vector3 position = io_child.localPosition;
			Vector3 scale = io_child.localScale;
			Quaternion rotation = io_child.localRotation;
			io_child.parent = i_parent;
			io_child.localPosition = position;
			io_child.localScale = scale;
			io_child.localRotation = rotation;
		}
		// 子供の消去.
		public static void ClearChildGameObject(GameObject i_parent){
			if(i_parent == null){
				return;
			}
			ClearChildGameObject(i_parent.transform);
		}
		public static void ClearChildGameObject(Transform i_parent){
			if(i_parent == null){
				return;
			}
			// 再度列挙して配列を汚さないように.
			while(i_parent.childCount > 0){
				// 0番目の子供から処理する.
				Transform child = i_parent.GetChild(0);
				// detach
				child.parent = null;
				// destroy.
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	};
}
