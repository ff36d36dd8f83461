using UnityEngine;

namespace Gameplay
{
    /// <summary>The battlefield's background: the area between the two bases where a skill may place things.</summary>
    public class BackgroundController : MonoBehaviour
    {
        private static BackgroundController instance;

        [SerializeField] float minX = -12;
        [SerializeField] float maxX = 12;

        private void Awake()
        {
            instance = this;
        }

        public static Vector3 ClampPositionWithinArea(Vector3 position)
        {
            position.x = Mathf.Clamp(position.x, instance.minX, instance.maxX);
            return position;
        }
    }
}
