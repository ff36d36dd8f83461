/*
 * Puts every descendant renderer of this object just behind a chosen canvas, copying the canvas
 * sorting layer and using its sorting order minus one. StarRefresh starts a depth-first walk from
 * this transform.
 */
using UnityEngine;
namespace Common.Utilities
{
    public class SetLayerForParticle : MonoBehaviour
    {
        [SerializeField] private GameObject panel;
        private Renderer render;

        private void Awake()
        {
            render = GetComponent<Renderer>();
        }

        public void StarRefresh()
        {
            RefreshOrderLayer(transform);
        }

        /// <summary>
        /// Each descendant must have a Renderer, and with a canvas order of 10 all of them get
        /// order 9. This object's own renderer is left as it is.
        /// </summary>
        private void RefreshOrderLayer(Transform tran)
        {
            if (tran.childCount <= 0)
            {
                return;
            }

            var canvasEle = panel.GetComponent<Canvas>();
            var order = canvasEle.sortingOrder;
            var layer = canvasEle.sortingLayerName;

            for (int i = 0; i < tran.childCount; i++)
            {
                var tranChild = tran.GetChild(i);
                var render = tranChild.GetComponent<Renderer>();
                render.sortingOrder = order - 1;
                render.sortingLayerName = layer;


                RefreshOrderLayer(tranChild);
            }
        }
    }
}
