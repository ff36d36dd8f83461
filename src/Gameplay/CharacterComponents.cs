/*
 * Gathers a unit's parts, set in the Inspector, behind read-only properties so that other scripts
 * need no lookups. It also switches the two health bars, showing only the bar of the unit's side
 * and hiding both when the unit dies.
 */
using Spine.Unity;
using UnityEngine;

namespace Gameplay
{
    /// <summary>The parts of a unit that its scripts reach: body, skeleton, layers, hitbox and health bars.</summary>
    public class CharacterComponents : MonoBehaviour
    {
        [SerializeField] protected Transform trans;
        [SerializeField] protected HeroStatsManager statsManager;
        [SerializeField] Rigidbody2D rigid2D;
        [SerializeField] SkeletonAnimation skeletonAnimation;
        [SerializeField] CharacterLayerSetter characterLayerSetter;
        [SerializeField] BoxCollider2D mecanimBox;
        [SerializeField] GameObject allyHealthBar;
        [SerializeField] GameObject enemyHealthBar;

        public Rigidbody2D Rigid2D => rigid2D;
        public SkeletonAnimation SkeletonAnimation => skeletonAnimation;
        public CharacterLayerSetter CharacterLayerSetter => characterLayerSetter;
        public BoxCollider2D MecanimBox => mecanimBox;

        /// <summary>Shows the health bar of the unit's side.</summary>
        public virtual void GetHealthBar(bool isAlly)
        {
            // Exactly one bar stays on: the ally bar for true, the enemy bar for false.
            allyHealthBar.SetActive(isAlly);
            enemyHealthBar.SetActive(!isAlly);
        }

        protected void HandleOnCharacterDie()
        {
            // Turns off both bars, whichever one GetHealthBar picked.
            allyHealthBar.SetActive(false);
            enemyHealthBar.SetActive(false);
        }
    }
}
