/*
 * Moves an object along x through its Rigidbody2D and switches it off once its time of life has
 * run out. SetMoveFromPosition places it, turns it on, sets its velocity and flips its scale to
 * face the way it moves, then starts the countdown. Update counts that time down each frame and
 * calls the stored callback once, clearing the callback first so it fires only once per
 * SetTimeLife.
 */
using System;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A projectile that flies straight along x at its body's velocity, turned to its direction, until its time
    /// of life runs out; then it is put away.
    /// </summary>
    public class HorizontalMoveVelocity : MonoBehaviour
    {
        [SerializeField] protected Rigidbody2D rigid2D;
        protected float timeLife;
        protected Action onReachTimeLife;

        public Vector3 position => transform.position;

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
        }

        public void SetStartPoint(Vector3 startPoint)
        {
            transform.position = startPoint;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetHorizontalDirectionThenRotota(float velocityX)
        {
            rigid2D.velocity = new Vector2(velocityX, 0);
            // Mathf.Sign returns 1 for zero, so a zero velocity faces right, while -3 gives -1 and
            // mirrors the visual.
            RotateVisualInDirection((int)Mathf.Sign(velocityX));
        }

        public void SetTimeLife(float time)
        {
            timeLife = time;
            // The callback is stored again on every call, so restarting the time of life also
            // restores the one-time disable.
            onReachTimeLife = DisableGameObject;
        }

        public virtual void SetMoveFromPosition(Vector3 position, float direction, float speed, float time)
        {
            SetStartPoint(position);
            SetActive(true);
            SetHorizontalDirectionThenRotota(Mathf.Sign(direction) * speed);
            SetTimeLife(time);
        }

        protected virtual void Update()
        {
            timeLife -= Time.deltaTime;
            if (timeLife < 0f && onReachTimeLife != null)
            {
                // The callback is cleared before it runs because timeLife stays below zero on
                // later frames; without clearing, it would run every frame.
                var reach = onReachTimeLife;
                onReachTimeLife = null;
                reach();
            }
        }

        protected virtual void RotateVisualInDirection(int rotation)
        {
            var scale = transform.localScale;
            // Taking Abs of scale.x keeps its size, so repeated calls change only its sign: a
            // scale.x of -2 with rotation 1 becomes 2.
            transform.localScale = new Vector3(rotation * Mathf.Abs(scale.x), scale.y, scale.z);
        }

        public void StopMoving()
        {
            rigid2D.velocity = Vector2.zero;
        }

        public void DisableGameObject()
        {
            StopMoving();
            gameObject.SetActive(false);
        }
    }
}
