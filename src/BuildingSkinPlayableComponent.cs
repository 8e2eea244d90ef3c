/*
 * Plays an asset-bundle animation clip through an Animator when a skin changes, if the transition
 * type is enabled in this component's flags. When it ends, the object's active state is applied
 * and the Animator is switched off.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

public class BuildingSkinPlayableComponent : BuildingSkinComponent {
	public bool onlyActivate;
	public bool useSpeed;
    public AssetBundleAnimationClip clipData;
    private bool m_Value;
    private Animator m_Animator;


    public override void ForceSetSkin(bool value) {
		m_Value = value;
        base.ForceSetSkin(value);
	}

    public override void SetSkin(bool value, BuildingTransitionType type) {

		// With onlyActivate set, hide requests are ignored completely.
		if(onlyActivate && !value) return;
		m_Value = value;
        this.gameObject.SetActive(true);
		// Without a matching flag the object is left active and OnComplete is never scheduled.
		var needAnimate = HasFlag(transitionType, type);
		if(!needAnimate) return;
        AnimationClipPlayable clip = AnimationClipPlayable.Create(clipData.GetSource());
		if(useSpeed) {
			// A negative speed plays the clip backwards for hiding.
			clip.speed = value ? 1 : -1;
		}
        // Reuses an existing Animator or adds one the first time.
        m_Animator = this.gameObject.GetComponent<Animator>();
        if (m_Animator == null) {
            m_Animator = this.gameObject.AddComponent<Animator>();
        }
        m_Animator.enabled = true;
        m_Animator.Play(clip);
        // Completion is timed by the clip's duration, not by an animation event.
        InvokeHelper.Invoke(OnComplete, (float)clip.duration);
    }

    public override void OnComplete() {
        base.OnComplete();
        this.gameObject.SetActive(m_Value);
        if (m_Animator != null) m_Animator.enabled = false;
    }
}
