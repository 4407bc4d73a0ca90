/*
 * Makes a camera draw its layers only about every 0.05 seconds and keep the last image in between.
 * After each render the camera stops clearing and gets an empty culling mask, and the coroutine
 * started in Start restores the saved mask on its timer.
 */
using System.Collections;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class Util_CameraCleaner : MonoBehaviour
    {
        private Camera _camera;
        private int _cullingMask;

        private void Start()
        {
            _camera = GetComponent<Camera>();
            _cullingMask = _camera.cullingMask;

            StartCoroutine(DelayedRendering());
        }

        private void Update()
        {
        }

        private IEnumerator DelayedRendering()
        {
            while(true)
            {
                _camera.cullingMask = _cullingMask;
                yield return (new WaitForSeconds(0.05f));
            }
        }

        private void OnPreRender()
        {
        }

        private void OnPostRender()
        {
            // Renders with the empty mask and no clearing draw nothing new, so the previous image
            // stays on screen.
            if(_camera.clearFlags != CameraClearFlags.Nothing)
                _camera.clearFlags = CameraClearFlags.Nothing;

            _camera.cullingMask = 0;
        }
    }
}
