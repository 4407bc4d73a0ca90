/*
 * Scrolls a UITexture's UV rectangle by speed units per second on each axis and wraps offsets
 * above 1 back into range.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class Util_TweenUV : MonoBehaviour
    {
        private UITexture _texture;
        private float _shiftX = 0.0f;
        private float _shiftY = 0.0f;
        public Vector2 speed = Vector2.one;

        private void Start()
        {
            _texture = GetComponent<UITexture>();
        }

        private void Update()
        {
            if(_texture)
            {
                // The rect is applied before the offsets advance, so each frame shows the offsets
                // reached in the previous frame.
                _texture.uvRect = new Rect(_shiftX, _shiftY, 1, 1);

                _shiftX += Time.deltaTime * speed.x;

                while(_shiftX > 1.0f)
                    _shiftX -= 1.0f;

                _shiftY += Time.deltaTime * speed.y;

                while(_shiftY > 1.0f)
                    _shiftY -= 1.0f;
            }
        }
    }
}
