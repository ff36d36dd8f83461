/*
 * A hero skill that throws a sphere, opens an explosion area where it stops, gathers the targets
 * that area touches, then damages and stuns them several times. pharse drives the flow.
 * SetAnimation resets it to 0 with an empty target list. The first OnFinishCausingDamage opens the
 * area and sets pharse to 1, and AffectOnTarget only collects targets while it is 1. The next
 * OnFinishCausingDamage closes the area and starts DoImpactOnTargets. The sphere, effect and area
 * are unparented in Start and reattached when the hero dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class EnigmaShadowSphere : HeroSkillDamage
    {
        [SerializeField] private SingleValueConfig stunData;
        [SerializeField] private SingleValueConfig repeatData;
        [SerializeField] private float delayImpact = 2;

        private int repeat;
        [SerializeField] private SBadEffect stunEffect = new SBadEffect();
        private IEnumerator hitAffactersCoroutine;
        private List<ISkillAffectReceiver> hitAffectReceivers = new List<ISkillAffectReceiver>();

        #region Skill description

        [SerializeField] private HorizontalMoveVelocity sphereProjectile;
        [SerializeField] private ParticleSystem fxExplose;
        [SerializeField] private Transform firePosition;
        [SerializeField] private float speed = 25f;
        [SerializeField] private float timeLife = 1.5f;
        private int pharse;
        #endregion

        #region for apply for most skills of this type
        [SerializeField] private SkillAffectSender exploseAffacter;
        #endregion
        protected override void Start()
        {
            base.Start();
            // Detached so the sphere and effect keep their world position while the hero moves.
            sphereProjectile.SetParent(null);
            fxExplose.transform.SetParent(null);
            exploseAffacter.Init(this, null);
            SkillAffectSender.SetGameObjectLayerBaseOnParty(exploseAffacter.gameObject, controller.isAlly);
        }
        public override void GetSkillStatsOnLevel(int level)
        {
            base.GetSkillStatsOnLevel(level);
            // The config value is truncated by the cast, so 2.9 gives 2 hits and 0 gives none.
            repeat = (int)repeatData.GetIndexValue(level);
            stunEffect.duration = stunData.GetIndexValue(level);
        }
        protected override void SetAnimation()
        {
            base.SetAnimation();
            hitAffectReceivers = new List<ISkillAffectReceiver>();
            pharse = 0;
        }
        public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
        {
            if (pharse == 1)
            {
                // There is no duplicate check, so a receiver reported twice is hit twice per
                // round.
                hitAffectReceivers.Add(affectReceiver);
            }
        }
        public override void ActivateTheFirstAffecter()
        {
            
            sphereProjectile.SetMoveFromPosition(firePosition.position,
                controller.Direction, speed, timeLife);
            PlayMainSfxSound();
        }
        public override void OnFinishCausingDamage()
        {
            
            if(pharse == 0)
            {
                pharse = 1;
                // The area and effect are placed wherever the sphere is at this moment.
                fxExplose.transform.position = sphereProjectile.position;
                fxExplose.Play();
                exploseAffacter.transform.position = sphereProjectile.position;
                exploseAffacter.SetActive(true);
            }
            else if(pharse == 1)
            {
                // Stopping the earlier run keeps two impact loops from running at once on the same
                // list.
                if(hitAffactersCoroutine != null)
                {
                    StopCoroutine(hitAffactersCoroutine);
                }
                hitAffactersCoroutine = DoImpactOnTargets();
                StartCoroutine(hitAffactersCoroutine);

                exploseAffacter.SetActive(false);
            }
        }
        protected override void HandleOnCharacterDie()
        {
            base.HandleOnCharacterDie();

            if(hitAffactersCoroutine != null)
            {
                StopCoroutine(hitAffactersCoroutine);
            }
            sphereProjectile.SetParent(transform);
            fxExplose.transform.SetParent(transform);
            exploseAffacter.SetParent(transform);
        }
        IEnumerator DoImpactOnTargets()
        {
            int counter = repeat;

            // With repeat 3 and delayImpact 2, targets are hit at 0, 2 and 4 seconds, and the loop
            // ends at 6.
            while (counter > 0)
            {
                for (int a = 0; a < hitAffectReceivers.Count; a++)
                {
                    if (hitAffectReceivers[a] != null)
                    {
                        hitAffectReceivers[a].GetDamaged(skillDamages);
                        hitAffectReceivers[a].GetBadEffect(stunEffect);
                    }
                    else
                    {
                        // Null entries are dropped; stepping a back re-checks the index that the
                        // next entry shifted into.
                        hitAffectReceivers.RemoveAt(a);
                        a--;
                    }
                }
                yield return CommonStaticFields.WaitForSeconds(delayImpact);
                counter--;
            }
        }
    }
}
