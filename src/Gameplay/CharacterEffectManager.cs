using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Plays effects on a character: an effect taken from its prefab's recycle bin at one of the character's
    /// effect places, given back to the bin when its time is over.
    /// </summary>
    public class CharacterEffectManager : MonoBehaviour
    {
        [SerializeField] private Transform[] effectPositions;

        public void GetEffect(GameObject prefab, int posIndex, float offsetX, float offsetY, float duration)
        {
            var place = effectPositions[posIndex];
            var effect = TrashMan.spawn(prefab, place.position + new Vector3(offsetX, offsetY, 0), default(Quaternion));
            effect.transform.SetParent(place);
            TrashMan.despawnAfterDelay(effect, duration);
        }
    }
}
