/*
 * Shows one leaderboard row. On init it subscribes to the model's change event and fills in the
 * name and a "#rank - score when" line. Each enable starts a coroutine that waits for the model,
 * downloads the player's Facebook picture by FBID, scales it and shows it as a sprite. The
 * downloaded texture and the sprite made from it belong to this row, which destroys them when they
 * are replaced and when the row is freed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Item_LeaderDetail : Shadow.Item<Shadow.ModelItem_Leader>
	{
		public UILabel labelHeader;
		public UILabel labelDescription;
		public UI2DSprite spriteIcon;
		private Texture2D _picture;

		public string headerText
		{
			set
			{
				if (labelHeader) labelHeader.text = value;
			}
		}

		public string descriptionText
		{
			set
			{
				if (labelDescription) labelDescription.text = value;
			}
		}

		public Texture2D iconTexture
		{
			set
			{
				if (spriteIcon && value)
				{
					// The sprite spans the whole texture and uses a zero pivot.
					spriteIcon.sprite2D = Sprite.Create(value,
						new Rect(0f, 0f, value.width, value.height), new Vector2());
				}
			}
		}

		protected override void OnInit()
		{
			base.OnInit();

			_model.onChange += OnChange;
			OnChange();
		}

		protected override void OnFree()
		{
			base.OnFree();

			if (_picture != null) UnityEngine.Object.Destroy(_picture);
			if (_picture != null && spriteIcon) UnityEngine.Object.Destroy(spriteIcon.sprite2D);
			if (_model != null) _model.onChange -= OnChange;
		}

		private void OnChange()
		{
			headerText = _model.userName;
			// For example, rank 3 and score 1500 give "#3 - 1500 " followed by the when value.
			descriptionText = string.Format("#{0} - {1} {2}", _model.rank, _model.score, _model.when);
		}

		private void OnEnable()
		{
			StartCoroutine(LoadUserPicture());
		}

		private IEnumerator LoadUserPicture()
		{
			// The wait is needed because OnEnable can run before the item has been initialised
			// with a model.
			yield return new WaitUntil(delegate { return _model != null; });

			if (!string.IsNullOrEmpty(_model.FBID))
			{
				WWW url = new WWW("https://graph.facebook.com/" + _model.FBID + "/picture?width=200&height=200");
				yield return url;

				//-- resize texture
				if (_picture != null && spriteIcon) UnityEngine.Object.Destroy(spriteIcon.sprite2D);
				if (_picture != null) UnityEngine.Object.Destroy(_picture);
				// The 2x2 size is only a starting size, because LoadImageIntoTexture resizes the
				// texture to match the downloaded image.
				_picture = new Texture2D(2, 2, TextureFormat.RGB24, false);
				url.LoadImageIntoTexture(_picture);
				url.Dispose();
				TextureScale.Bilinear(_picture, 128, 128);
				iconTexture = _picture;

				Shadow.ShadowDebug.Log("Service_Facebook::GetUserPicture => "
					+ string.Format("{0}x{1}", _picture.width, _picture.height));
			}
		}
	}
}
