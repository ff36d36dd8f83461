/*
 * Applies the serialized sorting layer and order to a trail renderer once at Start.
 */
using UnityEngine;

namespace Gameplay {
	public class TrailRendererLayerSetter : MonoBehaviour {
		[SerializeField] TrailRenderer trailRenderer;
		[SerializeField] string layerName;
		[SerializeField] int orderInLayer;
		private void Start() {
			trailRenderer.sortingLayerName = layerName;
			trailRenderer.sortingOrder = orderInLayer;
		}
	}
}
