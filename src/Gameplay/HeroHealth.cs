/*
 * Hero health component. As shown, TakeDamage only writes a log line with the target name, damage,
 * crit rate and effect.
 */
using UnityEngine;

namespace Gameplay{
    public class HeroHealth : MonoBehaviour, IHealth {
        [SerializeField] HeroStatsManager heroStats;
        public HeroStatsManager HeroStats {
            get {
                // When the serialized field is empty, the getter fetches a HeroStatsManager from
                // the same GameObject and caches it.
                if(heroStats == null) {
                    heroStats = GetComponent<HeroStatsManager>();
                }
                return heroStats;
            }
        }

        private void Awake() {
            AddToDictionary();
        }

        //================================================================================
        // IMPLEMENTATION MEMBERS
        //================================================================================
        public void AddToDictionary()
        {
        }

        public void TakeDamage(float damage, float critRate, EffectType effect)
        {
            Debug.Log(string.Format("{0} take {1} damage, {2}% crit, {3}",gameObject.name,damage,critRate,effect));
        }
    }
}
