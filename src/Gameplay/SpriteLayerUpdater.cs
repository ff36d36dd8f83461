/*
 * Sets a sprite's sorting order from its target's height, so lower objects draw in front.
 */
using UnityEngine;
namespace Gameplay {
    public class SpriteLayerUpdater : MonoBehaviour {
        [SerializeField] Transform target;
		[SerializeField] SpriteRenderer spriteRenderer;
		[SerializeField] int offsetLayer;
		private void OnEnable() {
            SetLayer();
            Invoke("SetLayer", 0.1f);
        }
        private void SetLayer() {
			// For example, y 1.5 with offset 2 gives -148.
			spriteRenderer.sortingOrder = (int)(-target.position.y*100) + offsetLayer;
		}
	}
}
