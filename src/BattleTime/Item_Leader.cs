/*
 * Shows one leaderboard row: rank and score labels follow the bound ModelItem_Leader through
 * onChange. Each time the object is enabled, a coroutine waits for a model, downloads the player's
 * Facebook picture when an FBID is present, scales it and wraps it in a sprite. The item owns that
 * texture and sprite and destroys both on replacement or free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Item_Leader : Item<ModelItem_Leader>
	{
		public	UILabel labelRank;
		public	UILabel	labelCounter;
		
		private	string			_FBID;
		/// <summary>
		/// This item owns the downloaded texture and destroys it on replacement or free.
		/// </summary>
		private	Texture2D		_picture;
		
		public	UI2DSprite	spriteIcon;
		
		public	string rankText
		{
			set
			{
				if (labelRank) {
					labelRank.text = value;
				}
			}
		}

		public	string	counterText
		{
			set
			{
				if (labelCounter) {
					labelCounter.text = value;
				}
			}
		}

		public	Texture2D	iconTexture
		{
			set
			{
				// The rect covers the whole texture, and the zero pivot puts the sprite's origin
				// at its bottom-left corner.
				if (spriteIcon && value) {
					spriteIcon.sprite2D = Sprite.Create(
						value, new Rect(0f, 0f, value.width, value.height), new Vector2()
					);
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
			
			if (_picture != null) {
				Destroy(_picture);
				if (spriteIcon) Destroy(spriteIcon.sprite2D);
			}
			
			if (_model != null) {
				_model.onChange -= OnChange;
			}
		}
		
		private	void	OnChange()
		{
			// For example, rank 3 with score 1200 shows "#3" and "1200".
			rankText = "#" + _model.rank.ToString();
			counterText = _model.score.ToString();
		}

		private	void	OnEnable()
		{
			// Runs on every enable, so re-enabling fetches the picture again.
			StartCoroutine(LoadUserPicture());
		}

		private	IEnumerator	LoadUserPicture()
		{
			// Enable can happen before a model is bound; this defers the fetch until one is.
			yield return new WaitUntil(() => _model != null);
			
			// An empty FBID leaves the icon unchanged.
			if (!string.IsNullOrEmpty(_model.FBID)) {
				WWW url = new WWW("https://graph.facebook.com/" + _model.FBID + "/picture?width=200&height=200");
				
				yield return url;
				
				// The earlier picture and its sprite are destroyed before replacement, so repeated
				// enables do not pile up textures.
				if (_picture != null) {
					Destroy(_picture);
					if (spriteIcon) Destroy(spriteIcon.sprite2D);
				}
				
				// The 2x2 size is only a start; LoadImageIntoTexture resizes the texture to the
				// downloaded image, which is then rescaled to 128 by 128.
				_picture = new Texture2D (2, 2, TextureFormat.RGB24, false);
				
				url.LoadImageIntoTexture(_picture);
				url.Dispose();
				
				TextureScale.Bilinear(_picture, 128, 128);
				
				iconTexture = _picture;
				
				ShadowDebug.Log("Service_Facebook::GetUserPicture => " + string.Format("{0}x{1}", _picture.width, _picture.height));
			}
		}
	}
}
