using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// A place on a screen that the tutorial pointer can point at, by its id.
    /// </summary>
    public class TutorialAnchor : MonoBehaviour
    {
        [SerializeField] private int id;

        private void Awake()
        {
            TutorialManager.RegisterAnchor(id, transform.rectTransform());
        }
    }
}
