/*
 * Exposes the liquid and glass parts so Lawnmower can set their sprites and fill level. It toggles
 * the bottle object, which is shown while waiting and hidden once the lawnmower activates.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder
{
    /// <summary>
    /// Класс отвечающий за отображения бутылки газонокосилки и ее жидкости.
    /// </summary>
    public class LawnmowerBottle : MonoBehaviour
    {
        [SerializeField]
        private Liquid liquid;
        [SerializeField]
        private Glass glass;

        public Glass GetGlass()
        {
            return glass;
        }

        public Liquid GetLiquid()
        {
            return liquid;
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
