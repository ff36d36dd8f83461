using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The components of type T on the direct children, in child order.
        /// </summary>
        public static List<T> GetListComponent<T>(this Transform container)
        {
            var list = new List<T>();
            for (int i = 0; i < container.childCount; i++)
            {
                var component = container.GetChild(i).GetComponent<T>();
                if (component != null)
                {
                    list.Add(component);
                }
            }
            return list;
        }

        public static Toggle GetToggleActive(this ToggleGroup toggleGroup)
        {
            return toggleGroup.ActiveToggles().FirstOrDefault();
        }

        /// <summary>
        /// Puts the object under the parent at its origin, unscaled.
        /// </summary>
        public static void SetParentAndResetTransform(this RectTransform self, Transform parent)
        {
            self.SetParent(parent, false);
            self.localPosition = Vector3.zero;
            self.localScale = Vector3.one;
        }
    }
}
