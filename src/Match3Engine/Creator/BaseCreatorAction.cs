/*
 * Base for the editor's tool buttons. Awake hooks the Button's click to SetAction, which passes
 * this instance to CreatorControlAssistant.SetDelegate. Subclasses implement DoAction for a
 * CreatorSlot, and the hover methods tint the attached Image gray and back to the colour captured
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public abstract class BaseCreatorAction : MonoBehaviour
    {

        private Image sprite;

        private Color defaultColor;

        private bool isActive;

        public abstract void DoAction(CreatorSlot slot);

        private void Start()
        {
            sprite = GetComponent<Image>();

            if (sprite != null)
            {
                defaultColor = sprite.color;
            }

            isActive = false;
        }

        public virtual void ActiveHover()
        {
            if (sprite != null)
            {
                sprite.color = Color.gray;
            }
            isActive = true;
        }

        public virtual void DisActiveHover()
        {
            if (sprite != null)
            {
                sprite.color = defaultColor;
            }
            isActive = false;
        }

        protected virtual void Awake()
        {
            // Expects a Button on the same GameObject; without one, GetComponent returns null and
            // the AddListener call throws.
            var button = GetComponent<Button>();
            button.onClick.AddListener(SetAction);
        }

        protected virtual void SetAction()
        {
            var creatorController = CreatorControlAssistant.Instance;
            creatorController.SetDelegate(this);
        }
    }
}
