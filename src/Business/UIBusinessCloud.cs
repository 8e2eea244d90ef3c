/*
 * Pop-up cloud pinned above a building that is ready to collect. Init binds the cloud to an item,
 * marks the item's cloud active, shows the item's cloud text and attaches the cloud to the
 * building object with an offset. Action clears the notifier and runs the item's CloudAction. For
 * items other than AdsTimedActionBusiness, a copy of the icon then flies along a curve to the
 * currency counter while resizing to it, and the cloud destroys itself. The cloud also destroys
 * itself whenever the item's activeCloud becomes false.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Business
{
	public class UIBusinessCloud : UIMapAttachedElement
	{
		public TextMeshProUGUI info;
		public Image Icon;
		public BusinessItem item;

		private UIGameWindow gameUI;

		private Transform currencyParent;
		private RectTransform _cachedCurrencyParent;
		private Vector3[] _cashedPath = new Vector3[3];

		public void Init(BusinessItem item, Vector3 offset)
		{
			this.item = item;
			gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			// The fly-to target is the counter for the item's currencyType, the build-price
			// currency, not any income currency.
			currencyParent = gameUI.currencyController.GetCurrencyItem(item.currencyType).GetIconTransform();
			_cachedCurrencyParent = currencyParent.GetComponent<RectTransform>();

			item.activeCloud = true;
			info.text = item.GetCloudInfo();

			SetTarget(item.businessBuilding.buildingObject.transform, offset);
		}

		void Update()
		{
			// Polling every frame picks up GetIncome clearing activeCloud, so the cloud disappears
			// without a direct call.
			if (item.activeCloud == false)
			{
				DeleteBtn();
			}
		}

		public override void LateUpdate()
		{
			base.LateUpdate();
		}

		public void Action()
		{
			MonoSingleton<GameController>.Instance.UINotificationController.RemoveNotifier(UINotificationNames.Names.BusinessNode, item.name);
			item.CloudAction();

            if (!(item is AdsTimedActionBusiness))
            {
                UnityEngine.UI.Image cloneIcon = this.InstantiateClone<Image>(Icon, Sibling.SetAsLastSibling);
                cloneIcon.transform.parent = currencyParent.parent;
                _cashedPath[0] = Icon.transform.position;
                _cashedPath[2] = currencyParent.position;
                // The middle control point is the midpoint of start and end scaled by
                // Mathf.Sin(45). Mathf.Sin takes radians, so the factor is about 0.85; a start of
                // (100,200) and an end of (300,400) give roughly (170,255).
                _cashedPath[1] = new Vector3(((_cashedPath[0].x + _cashedPath[2].x) * Mathf.Sin(45)) / 2, ((_cashedPath[0].y + _cashedPath[2].y) * Mathf.Sin(45)) / 2, currencyParent.position.z);

                // The path is a one-second Catmull-Rom curve through the three points, and the
                // clone is destroyed when it completes.
                Tween path = cloneIcon.transform.DOPath(_cashedPath, 1f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(() => Object.DestroyImmediate(cloneIcon.gameObject));
                Tween scale = cloneIcon.rectTransform.DOSizeDelta(_cachedCurrencyParent.sizeDelta, 1f);

                Sequence mySequence = DOTween.Sequence();

                mySequence.Append(path);
                // Join runs the resize alongside the path, so the icon reaches the counter's size
                // as it arrives.
                mySequence.Join(scale);

                mySequence.Play();

                // For AdsTimedActionBusiness items the cloud is not removed here; it goes only
                // once activeCloud becomes false.
                DeleteBtn();
            }
        }

		public void DeleteBtn()
		{
			Object.Destroy(gameObject);
		}
	}
}
