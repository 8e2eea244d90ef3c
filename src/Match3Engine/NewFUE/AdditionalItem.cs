/*
 * Base for extra UI pieces shown during a FUE step: the component clones itself as the last child
 * of the in-progress FUE popup's root, and destroys its own GameObject when removed.
 */
namespace Match3Engine.NewFUE {
	using UnityEngine;

	public abstract class AdditionalItem : MonoBehaviour {
		public string key;

		private RectTransform rectTransform;
		public RectTransform RectTransform {
			get {
				// The lookup runs on first use and is then cached.
				if (!rectTransform) {
					rectTransform = GetComponent<RectTransform>();
				}

				return rectTransform;
			}
		}

		public virtual AdditionalItem CreateItem() {
			Transform parent = FUEController.fueInProgress.popup.root;
			Transform item = InstantiateExtension.InstantiateClone<Transform>(parent, transform, parent, Sibling.SetAsLastSibling);
			return item.GetComponent<AdditionalItem>();
		}
		public virtual void DestroyItem() {
			Destroy(gameObject);
		}
	}
}
