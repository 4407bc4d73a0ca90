/*
 * Base for effect objects that destroy themselves once all of their child particle systems have
 * stopped.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class VFX : MonoBehaviour
    {
        public GameObject root = null;
        public GameObject temp = null;

        public bool undying = false;
        public bool destroy = false;

        protected ParticleSystem[] effects = null;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            // Subclasses that override Start must call this, because Update iterates effects.
            effects = GetComponentsInChildren<ParticleSystem>();
        }

        protected virtual void Update()
        {
            // The destroy flag removes the object at once without calling OnDeath, and undying
            // keeps it alive regardless of its particles.
            if(destroy)
            {
                DestroyImmediate(gameObject);

                return;
            }

            if(undying)
                return;

            // Any live system postpones removal to a later frame; with no particle systems, the
            // object dies on its first Update.
            foreach(var particle in effects)
            {
                if(particle.IsAlive())
                    return;
            }

            OnDeath();

            DestroyImmediate(gameObject);
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void OnBirth()
        {
        }

        protected virtual void OnDeath()
        {
        }
    }
}
