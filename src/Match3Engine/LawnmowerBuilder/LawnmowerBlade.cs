/*
 * Groups the blade, blade-over and rivet sprite parts so Lawnmower can set their sprites and
 * directions. It also toggles the whole blade object, which Lawnmower hides at initialize and
 * shows once it starts moving.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder
{
    public class LawnmowerBlade : MonoBehaviour
    {
        [SerializeField]
        private Rivet rivet;
        [SerializeField]
        private BladeOver bladeOver;
        [SerializeField]
        private Blade blade;

        public Blade GetBlade()
        {
            return blade;
        }

        public Rivet GetRivet()
        {
            return rivet;
        }

        public BladeOver GetBladeOver()
        {
            return bladeOver;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
