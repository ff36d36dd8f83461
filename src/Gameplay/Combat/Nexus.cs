/*
 * Gives the nexus building its party-specific look and its death behaviour on top of Character.
 * SetParty picks the living sprite from the party and the level. OnCharacterSpawned starts the
 * nexus untargetable with its soft body off. The IsTargetable setter later makes it targetable,
 * raises both targetable-changed events and switches the soft body on. On death it spawns a pooled
 * explosion, shakes the screen and swaps to the dead sprite for its party.
 */
using Cinemachine;
using Common.Pooling;
using Cysharp.Threading.Tasks;
using Gameplay.Projectile;
using Gameplay.Projectile;
using Gameplay.Projectile;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.AI;

namespace Gameplay.Combat
{
    public class Nexus : Character
    {
        [SerializeField]
        private SpriteRenderer spriteVisual;

        [SerializeField]
        private Sprite allyNexusSprite1;
        [SerializeField]
        private Sprite allyNexusSprite2;
        [SerializeField]
        private Sprite allyNexusSprite3;
        [SerializeField]
        private Sprite enemyNexusSprite;
        [SerializeField]
        private Sprite allyNexusDeadSprite;
        [SerializeField]
        private Sprite enemyNexusDeadSprite;

        [SerializeField]
        private ObjectPoolItem exploseItem;

        [SerializeField]
        private SShakeScreenEffect shakeOnDead = new SShakeScreenEffect();

        /// <summary>
        /// Writing through this setter raises OnCharacterTargetableChanged and
        /// OnBuildingTargetableChanged. Setting false leaves the soft body as it was, because only
        /// true touches it.
        /// </summary>
        public override bool IsTargetable
        {
            get
            {
                return isTargetable;
            }
            
            set
            {
                isTargetable = value;
                OnCharacterTargetableChanged.Invoke(this);
                OnBuildingTargetableChanged.Invoke(this);
                if (value)
                {
                    this.bodyComponent.EnableSoftBody(true);
                }
            }
        }

        public override void OnCharacterSpawned()
        {   
            base.OnCharacterSpawned();
            // Assigns the backing field directly, so no targetable-changed event fires at spawn.
            isTargetable = false;
            this.bodyComponent.EnableSoftBody(false);
        }
        protected override void OnCharacterDead()
        {
            base.OnCharacterDead();

            var pooledObject = ObjectPooler.Instance.GetPooledObject(exploseItem);
            // The explosion is placed 3 units above the nexus position.
            pooledObject.transform.position = trans.position + Vector3.up * 3;
            pooledObject.SetActive(true);
            
            
            GameplayEffector.ShakeScreen(shakeOnDead);
            
            spriteVisual.sprite = this.isAlly ? allyNexusDeadSprite : enemyNexusDeadSprite; 
        }
        
        public void SetParty(bool isAlly, int nexusId, int nexusLevel)
        {
            base.SetParty(isAlly);
            
            if (isAlly)
            {
                // Only levels 0, 1 and 2 choose a sprite; any other level leaves the current
                // sprite in place.
                switch (nexusLevel)
                {
                    case 0:
                        spriteVisual.sprite = allyNexusSprite1;
                        break;
                
                    case 1:
                        spriteVisual.sprite = allyNexusSprite2;
                        break;
                
                    case 2:
                        spriteVisual.sprite = allyNexusSprite3;
                        break;
                }
            }
            else
            {
                spriteVisual.sprite = enemyNexusSprite;
            }
        }
    }
}
