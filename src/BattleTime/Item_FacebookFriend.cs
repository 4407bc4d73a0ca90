/*
 * Shows one Facebook friend row with name, social ID and profile picture, plus invite and remove
 * buttons that pass the bound model to their callbacks. Labels follow the model's onChange. A
 * coroutine fetches the picture each time the object is enabled: it waits for a model, downloads
 * from the Facebook Graph picture endpoint, scales the texture and wraps it in a sprite. The item
 * owns that texture and sprite and destroys both when it replaces them or is freed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Item_FacebookFriend : Item<ModelItem_FacebookFriend>
	{
		public UILabel		labelHeader;
		public UILabel		labelDescription;
		public UI2DSprite	spriteIcon;
		public UIButton		buttonInvite = null;
		public UIButton		buttonRemove = null;
		public Action<ModelItem_FacebookFriend>	onClickButtonInvite = null;
		public Action<ModelItem_FacebookFriend>	onClickButtonRemove = null;
		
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
			
			if (buttonInvite) {
				buttonInvite.onClick.Clear();
				buttonInvite.onClick.Add(new EventDelegate(this, "OnClickButtonInvite"));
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
			
			if (buttonInvite) {
				buttonInvite.onClick.Clear();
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
			headerText = _model.socialName;
			descriptionText = _model.socialID;
		}

		/// <summary>
		/// Runs on every enable, so re-enabling fetches the picture again.
		/// </summary>
		private	void	OnEnable()
		{
			StartCoroutine(LoadUserPicture());
		}

		private	void	OnClickButtonInvite()
		{
			if (onClickButtonInvite != null) {
				onClickButtonInvite(_model);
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
			
			// An empty social ID leaves the icon unchanged.
			if (!string.IsNullOrEmpty(_model.socialID)) {
				WWW url = new WWW("https://graph.facebook.com/" + _model.socialID + "/picture?width=200&height=200");
				
				yield return url;
				
				// The earlier picture and its sprite are destroyed before replacement, so repeated
				// enables do not pile up textures.
				if (_picture != null) {
					Destroy(_picture);
					if (spriteIcon) Destroy(spriteIcon.sprite2D);
				}
				
				// The 2x2 size is only a start; LoadImageIntoTexture resizes the texture to the
				// downloaded image.
				_picture = new Texture2D (2, 2, TextureFormat.RGB24, false);
				
				url.LoadImageIntoTexture(_picture);
				url.Dispose();
				
				// The texture is rescaled to 128 by 128 before it becomes the sprite.
				TextureScale.Bilinear(_picture, 128, 128);
				
				iconTexture = _picture;
				
				ShadowDebug.Log("Service_Facebook::GetUserPicture => " + string.Format("{0}x{1}", _picture.width, _picture.height));
			}
		}
	}
}
