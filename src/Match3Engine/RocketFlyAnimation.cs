/*
 * Flies a rocket to a target with DOTween, bending its path through separate X and Y ease curves,
 * then plays an explosion particle and destroys the object.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class RocketFlyAnimation : FlyAnimation
    {
        public float FlySpeed = 10f;
        public AnimationCurve FlyCurveX;
        public AnimationCurve FlyCurveY;
        public AnimationCurve FlyCurveZ;
        public ParticleSystem ExplosionParticle;

        public override float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1)
        {
            // Duration is distance divided by FlySpeed, shortened by up to 10%: 5 units at speed
            // 10 gives 0.45 to 0.5 seconds.
            float animationTime = Vector3.Distance(transform.position, pos) / FlySpeed * Random.Range(0.9f, 1f);
            
            Sequence mySequence = DOTween.Sequence();

            Tweener xTween = transform.DOMoveX(pos.x, animationTime).SetEase(FlyCurveX);
            Tweener yTween = transform.DOMoveY(pos.y, animationTime).SetEase(FlyCurveY);
            Tweener randomPunch = transform.DOPunchScale(Vector3.one * 0.5f, animationTime, 1, 0.2f).SetEase(Ease.Linear);
            // The random tilt takes only 0.1 seconds, so it does not lengthen the sequence unless
            // the flight is shorter.
            Tweener randomRotate = transform.DORotate(Vector3.forward * Random.value * 180, 0.1f).SetEase(Ease.Linear);
            
            mySequence.Append(xTween);
            mySequence.Join(yTween);
            mySequence.Join(randomPunch);
            mySequence.Join(randomRotate);

            // The sequence lasts as long as its longest tween, so a 0.5-second flight calls
            // Explode at 0.2 and reports 0.8 to the caller. Invoke finds Explode by name, so
            // renaming the method breaks the call.
            Invoke("Explode", mySequence.Duration() - 0.3f);
            
            return mySequence.Duration() + 0.3f;
        }

        private void Explode()
        {
            ExplosionParticle.gameObject.SetActive(true);
            // The object survives for the particle system's duration plus its start lifetime, so
            // the last particles can finish.
            Destroy(gameObject, ExplosionParticle.duration + ExplosionParticle.startLifetime);
        }
    }
}
