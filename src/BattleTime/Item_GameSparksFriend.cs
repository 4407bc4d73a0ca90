/*
 * Shows one GameSparks friend row: player name and ID, four platform icons tinted by which IDs the
 * friend has, and a profile picture, with detail and remove buttons that pass the bound model to
 * their callbacks. Labels and tints follow the model's onChange. A coroutine fetches the picture
 * from the friend's Facebook ID each time the object is enabled, then scales it and wraps it in a
 * sprite. The item owns that texture and sprite and destroys both on replacement or free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Item_GameSparksFriend : Item<ModelItem_GameSparksFriend>
	{
		public UILabel		labelHeader;
		public UILabel		labelDescription;
		public UI2DSprite	spriteIcon;
		public UISprite		spriteIconFB;
		public UISprite		spriteIconGC;
		public UISprite		spriteIconGY;
		public UISprite		spriteIconKO;
		public UIButton		buttonDetail = null;
		public UIButton		buttonRemove = null;
		public Action<ModelItem_GameSparksFriend>	onClickButtonDetail = null;
		public Action<ModelItem_GameSparksFriend>	onClickButtonRemove = null;
		
		/// <summary>
		/// This item owns the downloaded texture and destroys it on replacement or free.
		/// </summary>
		private Texture2D	_picture;

		public	string	headerText
		{
			set
			{
				if (labelHeader) {
					labelHeader.text = value;
				}
			}
		}

		public	string	descriptionText
		{
			set
			{
				if (labelDescription) {
					labelDescription.text = value;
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
			
			if (buttonDetail) {
				buttonDetail.onClick.Clear();
				// Clearing first leaves one delegate per button if the item is initialised again.
				buttonDetail.onClick.Add(new EventDelegate(this, "OnClickButtonDetail"));
			}
			if (buttonRemove) {
				buttonRemove.onClick.Clear();
				buttonRemove.onClick.Add(new EventDelegate(this, "OnClickButtonRemove"));
			}
			
			_model.onChange += OnChange;
			OnChange();
		}
		
		protected override void OnFree()
		{
			base.OnFree();

			if (_picture != null) {
				Destroy(_picture);
				// The sprite is destroyed along with the texture it wraps.
				if (spriteIcon) Destroy(spriteIcon.sprite2D);
			}
			
			if (buttonDetail) {
				buttonDetail.onClick.Clear();
			}
			if (buttonRemove) {
				buttonRemove.onClick.Clear();
			}
			
			if (_model != null) {
				_model.onChange -= OnChange;
			}
		}
		
		private	void	OnChange()
		{
			headerText = _model.playerName;
			descriptionText = _model.playerID;
			// Each platform icon is white when the friend has that ID and grey when the ID is null
			// or empty.
			spriteIconFB.color = !string.IsNullOrEmpty(_model.FBID) ? Color.white : Color.grey;
			spriteIconGC.color = !string.IsNullOrEmpty(_model.GCID) ? Color.white : Color.grey;
			spriteIconGY.color = !string.IsNullOrEmpty(_model.GYID) ? Color.white : Color.grey;
			spriteIconKO.color = !string.IsNullOrEmpty(_model.KOID) ? Color.white : Color.grey;
		}

		/// <summary>
		/// Runs on every enable, so re-enabling fetches the picture again.
		/// </summary>
		private	void	OnEnable()
		{
			StartCoroutine(LoadUserPicture());
		}

		private	void	OnClickButtonDetail()
		{
			if (onClickButtonDetail != null) {
				onClickButtonDetail(_model);
			}
		}
		
		private	void	OnClickButtonRemove()
		{
			if (onClickButtonRemove != null) {
				onClickButtonRemove(_model);
			}
		}

		private	IEnumerator	LoadUserPicture()
		{
			// Enable can happen before a model is bound; this defers the fetch until one is.
			yield return new WaitUntil(() => _model != null);
			
			// The picture comes only from the Facebook ID; a friend with just other IDs keeps the
			// current icon.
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
