/*
 * Logs this object's name and the name of each collider entering its 2D trigger.
 */
using UnityEngine;

namespace Gameplay
{
    public class OnTriggerEnter : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D col)
        {
            Debug.Log($"Trigger: {gameObject.name} | Enter:{col.gameObject.name}");
        }
    }
}
