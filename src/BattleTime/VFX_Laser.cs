/*
 * Moves the effect toward to at speed units per second by advancing from itself, so from always
 * holds the current position.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class VFX_Laser : VFX
    {
        public Vector2 from = Vector2.zero;
        public Vector2 to = Vector2.zero;
        public float speed = 100.0f;
        private Transform _transform;

        protected override void Start()
        {
            base.Start();

            _transform = transform;
        }

        protected override void Update()
        {
            Vector2 path = (to - from);

            // When the remaining distance fits within this frame's step, it snaps to the target
            // instead of overshooting.
            if(path.magnitude > Time.deltaTime * speed)
                from += (to - from).normalized * Time.deltaTime * speed;
            else
                from = to;

            _transform.localPosition = from;

            base.Update();
        }
    }
}
