/*
 * A lazily created shared holder for a dialog's header, message, icon, color and next layout, plus
 * a callback keyed by the Buttons enum.
 */
using LorvoTix.Shadow;
using System;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ModelHost_Dialogs
	{
		public enum Buttons
		{
			Accept, Reject,
			Verify, Close,
			Connect, DontShow			
		}

		private static ModelHost_Dialogs _instance;

		public Layout_Name nextLayout;
		public Action<Buttons> onButton;

		public ModelHost_Dialogs()
		{
			
		}

		/// <summary>
		/// Same as reading instance, so the first call creates it.
		/// </summary>
		public static ModelHost_Dialogs Instantiate()
		{
			return instance;
		}

		public static ModelHost_Dialogs instance
		{
			get
			{
				// The first access creates the instance and sets mainColor to opaque white; every
				// later access returns that same object.
				if (_instance == null)
				{
					_instance = new ModelHost_Dialogs();
					_instance.mainColor = new Color32(255, 255, 255, 255);
					ShadowDebug.Log("ModelHost_Dialogs::instance was created");
				}
				return _instance;
			}
		}

		public string header { set; get; }
		public string message { set; get; }
		public string iconName { set; get; }
		public Color32 mainColor { set; get; }

		public void FromJSON(ShadowJSON jo)
		{
			
		}

		public ShadowJSON ToJSON()
		{
			ShadowJSON jo = new ShadowJSON(ShadowJSON.Type.OBJECT);
			jo.Bake();
			return jo;
		}
	}

}
