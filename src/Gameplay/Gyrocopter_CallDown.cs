/*
 * A hero skill that marks a spot ahead of the hero and drops a number of bombs on it one after
 * another; each bomb falls, explodes and briefly damages targets. GyrocopterCallDown computes the
 * spot, runs DoCallDownCoroutine and takes bombs from a pool that grows on demand. CallDownBom
 * moves its bomb down, turns on its affector on impact, and sends contacts and the end of damage
 * back to the skill. A bomb counts as free for reuse once its root object is deactivated, five
 * seconds after it explodes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class CallDownBom : MonoBehaviour
    {
        [SerializeField] float fallSpeed = 10;
        [SerializeField] Transform trans;
        [SerializeField] ParticleSystem fxExplose;
        [SerializeField] GameObject affector;
        [SerializeField] Transform bom;

        ISkill skillSource;

        public void Init(ISkill skill, bool isAlly)
        {
            skillSource = skill;
            // Starts hidden until Drop shows it. The layer is set once here, so a pooled bomb
            // keeps the party it was created for.
            this.gameObject.SetActive(false);
            SetLayerOnParty(isAlly);
        }
        public bool IsActive
        {
            get
            {
                return this.gameObject.activeSelf;
            }
        }
        public void Drop(Vector3 dropPosition)
        {
            trans.position = dropPosition;
            this.gameObject.SetActive(true);
            // The bomb starts 10 units above the root; at the default fallSpeed of 10 it lands
            // after one second.
            bom.localPosition = new Vector3(0, 10, 0);
            bom.gameObject.SetActive(true);
            // Re-enabled because Explose disables the component to stop Update.
            this.enabled = true;
        }
        void Update()
        {
            // MoveTowards stops exactly at zero, so the next frame takes the else branch and
            // explodes.
            if(bom.localPosition.y > 0)
            {
                bom.localPosition = Vector3.MoveTowards(bom.localPosition, Vector3.zero, fallSpeed * Time.deltaTime);
            }
            else
            {
                Explose();
            }
        }
        public void Explose()
        {
            this.enabled = false;
            fxExplose.Play();
            bom.gameObject.SetActive(false);
            affector.SetActive(true);
            // The blast hits what is under it for a few frames, then ends its damage.
            Invoke("OnFinishCausingDamage", Time.deltaTime * 3f);
            // Invoke looks methods up by name, so renaming DisableGameObject or
            // OnFinishCausingDamage breaks these calls without a compile error.
            Invoke("DisableGameObject", 5);
        }
        void DisableGameObject()
        {
            this.gameObject.SetActive(false);
        }
        public void SetLayerOnParty(bool isAllyAttacker)
        {
            affector.layer = isAllyAttacker ? 9 : 11;
        }
        public void OnTriggerEnter2D(Collider2D col)
        {
            ISkillAffectReceiver receiver;
            // Colliders missing from the dictionary are ignored.
            if (ColliderDictionary.skillAffectReceiver.TryGetValue(col, out receiver))
            {
                skillSource.AffectOnTarget(receiver);
            }
        }
        public void OnFinishCausingDamage()
        {
            affector.SetActive(false);
            skillSource.OnFinishCausingDamage();
        }
    }
    public class GyrocopterCallDown : HeroSkillDamage
    {
        #region Skill's database
        [Header("Skill Database")]
        [Space(30)]
        [SerializeField] SingleValueConfig numberOfBomData;
        #endregion

        #region Effect visual
        [Header("Effect Visual")]
        [SerializeField] SDarkScreenEffect darkEffect = new SDarkScreenEffect();
        #endregion

        #region audio sound effect
        [Header("Sound Effect")]
        [SerializeField] AudioSource audio_Call;
        [SerializeField] AudioSource audio_Explose;
        #endregion

        #region Skill Descriptions
        [Space(10)]
        [SerializeField] float offsetFallBom = 6f;
        [SerializeField] int numberOfBom = 1;
        [SerializeField] float delayEachFall = .5f;

        [SerializeField] Transform damageAffecter;
        [SerializeField] Transform fallSignPosition;
        [SerializeField] CallDownBom bomPrefab;
        /// <summary>
        /// Grows by one whenever every pooled bomb is active; bombs are never removed from it.
        /// </summary>
        List<CallDownBom> bomPool = new List<CallDownBom>();
        #endregion

        IEnumerator calldownCoroutine;
        protected override void Start()
        {
            base.Start();
            fallSignPosition.SetParent(null);
        }
        CallDownBom GetABom()
        {
            for (int a = 0; a < bomPool.Count; a++)
            {
                if (!bomPool[a].IsActive)
                {
                    return bomPool[a];
                }
            }
            // Only reached when every pooled bomb is busy, for example when drops overlap the five
            // seconds before a bomb frees itself.
            CallDownBom bom = Instantiate<CallDownBom>(bomPrefab);
            bom.Init(this, controller.isAlly);
            bomPool.Add(bom);
            return bom;
        }
        public override void GetSkillStatsOnLevel(int level)
        {
            base.GetSkillStatsOnLevel(level);
            numberOfBom = (int)numberOfBomData.GetIndexValue(level);
        }
        public override void OnTriggerSkill()
        {
            if (!IsAvailable())
            {
                return;
            }
            if (controller.isAutoMode)
            {
                FlipRotationOnCast();
            }
            // No casting state is entered: the cooldown starts and the cast ends at once, while
            // the coroutine keeps dropping bombs.
            StartCooldown();
            CallBom();
            OnFinishCastingSkill();
        }
        public override void AffectOnTarget(ISkillAffectReceiver affectReceiver)
        {
            affectReceiver.GetDamaged(skillDamages);
        }

        protected override void HandleOnCharacterDie()
        {
            base.HandleOnCharacterDie();
            StopCalldownCoroutine();
            fallSignPosition.SetParent(transform);
            foreach(CallDownBom bom in bomPool)
            {
                bom.transform.SetParent(transform);
            }
        }
        #region auxiliary
        public override void OnFinishCausingDamage()
        {
            if (totalCausedDamage > 0)
            {
                statManager.StealLifeOnCausedDamage(totalCausedDamage);
                totalCausedDamage = 0f;
            }
            // Runs once per bomb, so each explosion shakes the view and plays its sound.
            ShakeOnHit();
            SoundManager.PlaySound(audio_Explose);
        }
        public override void OnFinishCastingSkill()
        {
            skillManager.TheNextCastingSkill = null;
            controller.OnDoneCastSomeSkill(keepAttackChanceOnAutoMode);
        }
        #endregion
        void CallBom()
        {
            Vector3 fallPosition = trans.position;
            fallPosition = trans.position;
            // Offset in the facing direction, then clamped by BackgroundController to its area.
            fallPosition.x += Mathf.Sign(trans.localScale.x) * offsetFallBom;
            fallPosition = BackgroundController.ClampPositionWithinArea(fallPosition);
            calldownCoroutine = DoCallDownCoroutine(fallPosition);
            StartCoroutine(calldownCoroutine);
        }
        IEnumerator DoCallDownCoroutine(Vector3 fallPosition)
        {
            fallSignPosition.position = fallPosition;
            fallSignPosition.gameObject.SetActive(true);
            SoundManager.PlaySound(audio_Call);
            GameplayEffector.ShowDarkScreenEffect(darkEffect);
            int fallCount = numberOfBom;

            // With 3 bombs and a 0.5 delay, drops happen at 0, 0.5 and 1.0 seconds and the marker
            // hides at 1.5.
            while (fallCount > 0)
            {
                CallDownBom bomDrop = GetABom();
                bomDrop.Drop(fallPosition);

                yield return CommonStaticFields.WaitForSeconds(delayEachFall);
                fallCount -= 1;
            }

            fallSignPosition.gameObject.SetActive(false);
        }
        void StopCalldownCoroutine()
        {
            if (calldownCoroutine != null)
            {
                StopCoroutine(calldownCoroutine);
                fallSignPosition.gameObject.SetActive(false);
                // Cleared so a second call does nothing.
                calldownCoroutine = null;
            }
        }
    }
}
