using Gameplay.Enigma;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Enigma's clone: on the cast's event "1" the shadow clone flies ahead from the fire point; it explodes on its
    /// first contact and hands what the explosion touches to this skill's damage.
    /// </summary>
    public class EnigmaShadowClone : HeroSkillDamage
    {
        [SerializeField] private ShadowClone shadowClone;
        [SerializeField] private Transform firePosition;
        [SerializeField] private float speed = 20f;
        [SerializeField] private float timeLife = 1f;

        protected override void Start()
        {
            base.Start();
            shadowClone.SetParent(null);
        }

        public override void SetAffacterLayer(bool isAlly)
        {
            shadowClone.Init(this, isAlly);
        }

        public override void ActivateTheFirstAffecter()
        {
            shadowClone.SetMoveFromPosition(firePosition.position, controller.Direction, speed, timeLife);
            PlayMainSfxSound();
        }

        protected override void HandleOnCharacterDie()
        {
            base.HandleOnCharacterDie();
            shadowClone.SetParent(transform);
        }
    }
}
