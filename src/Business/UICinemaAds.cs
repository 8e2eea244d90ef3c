/*
 * Map-attached UI element whose Init looks up the window named GameUI, then attaches itself to the
 * given target at the given offset.
 */
using UnityEngine;

namespace Business
{
    public class UICinemaAds : UIMapAttachedElement
    {
        private UIGameWindow gameUI;

        public void Init(Transform target, Vector3 offset)
        {
            gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            SetTarget(target, offset);
        }
    }
}
