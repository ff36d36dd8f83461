using UnityEngine;

namespace Gameplay.Combat
{
    /// <summary>The body that hitboxes touch, on the layer of its side; off, nothing reaches the unit.</summary>
    public class CharacterBody : MonoBehaviour
    {
        public Collider2D SoftBody => GetComponent<BoxCollider2D>();

        public void SetRightLayer(bool isAlly)
        {
            GetComponent<CharacterLayerSetter>().SetRightLayer(isAlly);
        }

        public void EnableSoftBody(bool isEnabled)
        {
            SoftBody.enabled = isEnabled;
        }
    }
}
