using UnityEngine;

namespace Gameplay
{
    /// <summary>Puts a unit's body on the layer of its side, which the other side's hitboxes touch.</summary>
    public class CharacterLayerSetter : MonoBehaviour
    {
        public const int AllyBodyLayer = 8;
        public const int EnemyBodyLayer = 10;

        public void SetRightLayer(bool isAlly)
        {
            gameObject.layer = isAlly ? AllyBodyLayer : EnemyBodyLayer;
        }
    }
}
