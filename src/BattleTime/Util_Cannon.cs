/*
 * Spawns a laser effect at each interval, travelling from this object's local position toward a
 * point 150 units to the right with a random vertical offset.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class Util_Cannon : MonoBehaviour
    {
        public VFX_FireBall prefabFireBall;
        public VFX_Laser prefabLaser;

        private float timer = 0.00f;
        public float shotDelay = 0.5f;

        private void Start()
        {
        }

        private void Update()
        {
            if(timer >= shotDelay)
            {
                // Subtracting rather than zeroing carries leftover time into the next interval,
                // and at most one shot fires per frame.
                timer -= shotDelay;

                if(prefabLaser)
                {
                    var laser = Instantiate(prefabLaser);
                    laser.name = "FireBall";
                    laser.from = transform.localPosition;
                    laser.to = laser.from + new Vector2(150.0f, ShadowMath.RandomRange(-100.0f, 100.0f));
                }
            }

            timer += Time.deltaTime;
        }
    }
}
