/*
 * A moving clone that flies as a narrow trigger box, explodes on its first contact and then acts
 * as a wide damage area for a short window. SetMoveFromPosition resets pharse to 0 and starts the
 * move. The first OnTriggerEnter2D calls Explose and moves to pharse 1; after that, each contact
 * is handed to the owning skill's AffectOnTarget. Explose and the methods it schedules with Invoke
 * run in order: hide the collider, widen and re-enable it, then disable it and report the end of
 * damage to the skill.
 */
using UnityEngine;

namespace Gameplay.Enigma
{
    public class ShadowClone : HorizontalMoveVelocity, ISkillAffecter
    {        
        [SerializeField] SpineEffectAnimationEventTrigger spineClone;
        [SerializeField] BoxCollider2D box2D;
        [SerializeField] ParticleSystem fxExplose;
        [SerializeField] private float moveBoxSize = 0.5f;
        [SerializeField] private float exploseBoxSize = 6;
        [SerializeField] private float delayDisableOnExplose = 1;

        [SerializeField] AudioSource audioExplose;

        EnigmaShadowClone skill;
        private int pharse;

        public void Init(EnigmaShadowClone skill, bool isAlly)
        {
            // Init must run before any contact or explosion, since later steps call methods on
            // this skill.
            this.skill = skill;
            SkillAffectSender.SetGameObjectLayerBaseOnParty(this.gameObject, isAlly);
        }
        protected override void Update()
        {
            timeLife -= Time.deltaTime;

            if (timeLife < 0f && onReachTimeLife != null)
            {
                onReachTimeLife();
                // Disabling the component stops Update, so onReachTimeLife fires once per launch;
                // SetMoveFromPosition re-enables it.
                this.enabled = false;
            }
        }
        public override void SetMoveFromPosition(Vector3 position, float direction, float speed, float time)
        {
            pharse = 0;
            this.enabled = true;
            SetBoxSize(moveBoxSize);
            box2D.enabled = true;
            base.SetMoveFromPosition(position, direction, speed, time);
            spineClone.SetActive(true);
        }
        protected override void RotateVisualInDirection(int rotation)
        {
            spineClone.localScale = new Vector3(rotation, 1f, 1f);
        }
        public void Explose()
        {
            StopMoving();       
            box2D.enabled = false;
            // Invoke looks the method up by this name string, so renaming ActivateExploseAffacter
            // breaks the call without a compile error. The wait is two frames at the current frame
            // time.
            Invoke("ActivateExploseAffacter", Time.deltaTime * 2);

            SoundManager.PlaySound(audioExplose);
        }
        void ActivateExploseAffacter()
        {
            spineClone.SetActive(false);            
            SetBoxSize(exploseBoxSize);
            // Re-enabling the widened box lets targets already overlapping it raise new
            // trigger-enter calls while pharse is 1.
            box2D.enabled = true;
            fxExplose.Play();
            Invoke("OnFinishCausingDamage", Time.deltaTime * 3f);

            Invoke("DisableGameObject", delayDisableOnExplose);
        }
        void OnFinishCausingDamage()
        {
            box2D.enabled = false;
            skill.OnFinishCausingDamage();
        }
        void SetBoxSize(float sizeX)
        {
            box2D.size = new Vector2(sizeX, box2D.size.y);
        }
        public void SetAffacterStuff(ISkill affecter)
        {
        }

        #region For check is affected
        public void OnTriggerEnter2D(Collider2D col)
        {
            if (pharse == 0)
            {
                Explose();
                pharse = 1;
            }
            else
            {
                ISkillAffectReceiver receiver = ColliderDictionary.GetReceiver(col);
                if (receiver != null)
                {
                    skill.AffectOnTarget(receiver);
                }
            }
        }
        #endregion
    }
}
