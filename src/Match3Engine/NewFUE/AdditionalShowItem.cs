/*
 * Additional item that finds the Match3FUE window on Start, makes its button close that window,
 * and moves the button onto the window's target image.
 */
namespace Match3Engine.NewFUE {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;

	public class AdditionalShowItem : AdditionalItem {
		private UIMatch3FUEWindow fueWindow;
		public Button button;

		private void Start() {
			fueWindow = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");

			// Both the click hook and the positioning run only when the window was found.
			SetButton();
			if (fueWindow != null) {
				StartCoroutine(SetPosition());
			}
		}

		private void SetButton() {
			if (fueWindow != null) {
				Button c = button.GetComponent<Button>();
				c.onClick.AddListener(fueWindow.CloseWindowButtonAction);
			}
		}

		private IEnumerator SetPosition() {
			button.transform.position = fueWindow.TargetImage.position;

			yield return null;
		}
	}
}
