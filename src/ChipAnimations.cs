using System;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using DG.Tweening;

public class ChipAnimations : ScriptableObject {
    public AnimationClip AppearAnimation;
    public AnimationClip DestroyAnimation;
    public AnimationClip IdleAnimation;
    public AnimationClip FallAnimation;
    public AnimationClip FadeInAnimation;
    public AnimationClip FadeOutAnimation;
    public AnimationClip BumpDownAnimation;
    public AnimationClip LandingAnimation;
    public AnimationClip HintAnimation;
    public AnimationClip LockedAnimation;
    public AnimationClip DefeatAnimation;

    public AnimationInfo[] Animations;

    private string _appearAnimName;
    private string _destroyAnimName;
    private string _idleAnimName;
    private string _fallAnimName;
    private string _fadeInAnimName;
    private string _fadeOutAnimName;
    private string _bumpDownAnimName;
    private string _landingAnimName;
    private string _hintAnimName;
    private string _lockedAnimName;
    private string _defeatAnimName;

    private Dictionary<string, string> _dict;

    private void Awake() {
        _appearAnimName = AppearAnimation ? AppearAnimation.name : string.Empty;
        _destroyAnimName = DestroyAnimation ? DestroyAnimation.name : string.Empty;
        _idleAnimName = IdleAnimation ? IdleAnimation.name : string.Empty;
        _fallAnimName = FallAnimation ? FallAnimation.name : string.Empty;
        _fadeInAnimName = FadeInAnimation ? FadeInAnimation.name : string.Empty;
        _fadeOutAnimName = FadeOutAnimation ? FadeOutAnimation.name : string.Empty;
        _bumpDownAnimName = BumpDownAnimation ? BumpDownAnimation.name : string.Empty;
        _landingAnimName = LandingAnimation ? LandingAnimation.name : string.Empty;
        _hintAnimName = HintAnimation ? HintAnimation.name : string.Empty;
        _lockedAnimName = LockedAnimation ? LockedAnimation.name : string.Empty;
        _defeatAnimName = DefeatAnimation ? DefeatAnimation.name : string.Empty;

        _dict = new Dictionary<string, string>(Animations.Length);
        foreach (AnimationInfo info in Animations) {
            if(!string.IsNullOrEmpty(info.hash) && info.animation != null) {
                _dict.Add(info.hash, info.animation.name);
            }
        }
    }

    /// <summary>
    /// Проиграть анимацию
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="hash">Хэш анимации</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Найдена и проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public virtual bool PlayAnimation(Animation anim, string hash, bool queued = false) {
        if(anim != null && _dict.ContainsKey(hash)) {
            if(queued) {
                anim.PlayQueued(_dict[hash]);
            } else {
                anim.Play(_dict[hash]);
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Проиграть анимацию появления
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayAppearAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_appearAnimName)) {
            if(queued) {
                anim.PlayQueued(_appearAnimName);
            } else {
                anim.Play(_appearAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию разрушения
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayDestroyAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_destroyAnimName)) {
            if(queued) {
                anim.PlayQueued(_destroyAnimName);
            } else {
                anim.Play(_destroyAnimName);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Проиграть анимацию покоя
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayIdleAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_idleAnimName)) {
            if(queued) {
                anim.PlayQueued(_idleAnimName);
            } else {
                anim.Play(_idleAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию падения
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayFallAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_fallAnimName)) {
            if(queued) {
                anim.PlayQueued(_fallAnimName);
            } else {
                anim.Play(_fallAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию проявления
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayFadeInAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_fadeInAnimName)) {
            if(queued) {
                anim.PlayQueued(_fadeInAnimName);
            } else {
                anim.Play(_fadeInAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию затухания
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayFadeOutAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_fadeOutAnimName)) {
            if(queued) {
                anim.PlayQueued(_fadeOutAnimName);
            } else {
                anim.Play(_fadeOutAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию полаживания
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayBumpDownAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_bumpDownAnimName)) {
            if(queued) {
                anim.PlayQueued(_bumpDownAnimName);
            } else {
                anim.Play(_bumpDownAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию приземления
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayLandingAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_landingAnimName)) {
            if(queued) {
                anim.PlayQueued(_landingAnimName);
            } else {
                anim.Play(_landingAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Проиграть анимацию намека
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayHintAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_hintAnimName)) {
            if(queued) {
                anim.PlayQueued(_hintAnimName);
            } else {
                anim.Play(_hintAnimName);
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Проиграть анимацию блокировки
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayLockedAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_lockedAnimName)) {
            if(queued) {
                anim.PlayQueued(_lockedAnimName);
            } else {
                anim.Play(_lockedAnimName);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Проиграть анимацию разложения(бонусный чип дождя)
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <param name="queued">В очередь (вторая анимация начнется после завершения первой)</param>
    /// <returns>True : Анимация проиграна/в очереди(отправлена), False : Анимации не существует</returns>
    public bool PlayDefeatAnimation(Animation anim, bool queued = false) {
        if(anim != null && !string.IsNullOrEmpty(_defeatAnimName)) {
            if(queued) {
                anim.PlayQueued(_defeatAnimName);
            } else {
                anim.Play(_defeatAnimName);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Идет(ла) ли анимация приземления
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <returns>True/False</returns>
    public bool IsPlayBumpDownAnimation(Animation anim) {
        return anim.IsPlaying(_bumpDownAnimName);
    }
    /// <summary>
    /// Идет(ла) ли анимация покоя
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <returns>True/False</returns>
    public bool IsPlayIdleAnimation(Animation anim) {
        return anim.IsPlaying(_idleAnimName);
    }
    /// <summary>
    /// Идет(ла) ли анимация намека
    /// </summary>
    /// <param name="anim">Animation</param>
    /// <returns>True/False</returns>
    public bool IsPlayHintAnimation(Animation anim) {
        return anim.IsPlaying(_hintAnimName);
    }

    [Serializable]
    public struct AnimationInfo {
        public string hash;
        public AnimationClip animation;
    }
}
