using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    /// <summary>
    /// A skill's hitbox: while it is on, each receiver whose collider enters it is handed to the skill (then to what
    /// the scene wires to onAffect, e.g. a projectile's explosion), and after its active time (none when 0) it goes
    /// off and tells the skill that its hits are over. Its layer decides which side it touches.
    /// </summary>
    public class SkillAffectSender : MonoBehaviour
    {
        public const int AllyAttackerLayer = 9;
        public const int EnemyAttackerLayer = 11;

        [SerializeField] float activeTime = 0.1f;
        [SerializeField] UnityEvent onAffect = new UnityEvent();
        ISkill skill;

        public static void SetGameObjectLayerBaseOnParty(GameObject go, bool isAlly)
        {
            go.layer = isAlly ? AllyAttackerLayer : EnemyAttackerLayer;
        }

        public void Init(ISkill skill, Transform parent)
        {
            this.skill = skill;
            if (parent != null)
            {
                transform.SetParent(parent);
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
        }

        void OnEnable()
        {
            if (activeTime > 0)
            {
                Invoke("FinishCausingDamage", activeTime);
            }
        }

        void OnDisable()
        {
            CancelInvoke("FinishCausingDamage");
        }

        void FinishCausingDamage()
        {
            gameObject.SetActive(false);
            skill.OnFinishCausingDamage();
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            var receiver = ColliderDictionary.GetReceiver(col);
            if (receiver != null && skill != null && receiver.IsTargetable)
            {
                skill.AffectOnTarget(receiver);
                onAffect.Invoke();
            }
        }
    }
}
