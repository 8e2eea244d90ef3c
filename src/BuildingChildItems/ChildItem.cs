/*
 * Holds one animated child transform with its start delay and animation length, and toggles that
 * child's GameObject for the subclasses that move or scale it.
 */
using UnityEngine;

namespace BuildingChildItems {
	[System.Serializable]
	public abstract class ChildItem {
		public Transform child;
		public float delayDuration = 0;
		public float duration = 0.2f;

		public ChildItem() {}

		public ChildItem(Transform child) {
			this.child = child;
		}

		public void SetActive(bool state) {
			this.child.gameObject.SetActive(state);
		}
	}
}
