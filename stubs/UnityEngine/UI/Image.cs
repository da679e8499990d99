// A plain stand-in for the Unity engine's UI (not the engine): an image is drawn at its transform,
// in screen pixels.
namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		public Transform rectTransform { get { return transform; } }
	}
}
