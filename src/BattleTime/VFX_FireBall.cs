/*
 * Moves the effect in a straight line from from to to over time seconds, then holds it at to until
 * the base class removes it once its particles stop.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class VFX_FireBall : VFX
    {
        public Vector2 from = Vector2.zero;
        public Vector2 to = Vector2.zero;
        public float time = 1.0f;
        private float t = 0.0f;
        private Transform _transform;

        protected override void Start()
        {
            base.Start();

            _transform = transform;
        }

        protected override void Update()
        {
            if(!destroy)
            {
                if(t < 1.0f)
                {
                    _transform.localPosition = Vector2.Lerp(from, to, t);
                    // Each frame adds the fraction of the flight it covers, so a deltaTime of 0.02
                    // with time 1 adds 0.02; once t reaches 1 the position snaps exactly to the
                    // end.
                    t += Time.deltaTime / time;
                }

                if(t >= 1.0f)
                {
                    _transform.localPosition = to;
                }
            }

            base.Update();
        }
    }
}
