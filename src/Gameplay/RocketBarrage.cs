/*
 * One pooled rocket of the barrage. It shoots its visual toward a target point and, once the
 * visual reaches the target's height, hides itself and asks the skill to explode there.
 */
using UnityEngine;

namespace Gameplay
{
    public class RocketBarrage : MonoBehaviour
    {
        [HideInInspector]
        public float rocketSpeed = 30;
        public Vector2 direction;
        [SerializeField] Rigidbody2D rigid2D;
        [SerializeField] Transform visualTransform;

        [SerializeField] GyrocopterRocketBarrage skillRocketBarrage;
        private Vector3 targetPosition;
        private float signX;
        private void Update()
        {
            // Only height is checked, so a start at or below the target's y explodes on the next
            // Update.
            if (visualTransform.position.y <= targetPosition.y)
            {
                gameObject.SetActive(false);
                // The visual may have been moved out from under this object, so it is hidden too.
                visualTransform.gameObject.SetActive(false);
                skillRocketBarrage.ExploseAtPosition(targetPosition, signX);
            }
        }
        public void MakeAShot(Vector3 startPoint, Vector3 endPoint)
        {
            targetPosition = endPoint;
            // The sign of the horizontal travel, used to mirror the explosion.
            signX = Mathf.Sign(endPoint.x - startPoint.x);

            visualTransform.position = startPoint;
            visualTransform.gameObject.SetActive(true);
            gameObject.SetActive(true);
            // Normalising keeps the speed at rocketSpeed whatever the distance.
            rigid2D.velocity =
                new Vector2(endPoint.x - startPoint.x, endPoint.y - startPoint.y).normalized
                * rocketSpeed;
        }
        public void SetParent(Transform parent)
        {
            // Only the visual is reparented; this object stays where it is.
            visualTransform.parent = parent;
        }
    }
}
