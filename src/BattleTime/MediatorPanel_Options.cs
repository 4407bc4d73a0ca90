/*
 * Backs the options panel. The sound and music sliders and the blood toggle write straight into
 * the options host. The language picker steps through the known languages as a ring and applies a
 * choice only on Accept, and the remaining buttons open the authors layout, start verification, or
 * return to the main layout. Each switch to the options layout runs UpdateWidgetLang before
 * showing the view, which fills the list, count and prev, current and next indices that the arrow
 * buttons depend on. Handlers hooked in OnPrep are unhooked in OnFree.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime {
	public class MediatorPanel_Options : Mediator_Panel<ViewPanel_Options> {

		/// <summary>
		/// Time of the last slider click sound, used to space those sounds at least 0.1 s apart.
		/// </summary>
		private float tClip = 0;


		private string[] _langList;
		private string _langPrev;
		private string _langCurr;
		private string _langNext;
		private int _langCount;

		private int _langIndexPrev;
		private int _langIndexCurr;
		private int _langIndexNext;

		public MediatorPanel_Options() {
		}


		protected override void OnPrep() {
			base.OnPrep();

			// The verification button is hidden at prep, though its handler is still hooked below.
			NGUITools.SetActiveSelf(view.buttonVerification.gameObject, false);

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}


			SetDelegate(view.sliderSound, "OnChangeSliderSound");
			SetDelegate(view.sliderMusic, "OnChangeSliderMusic");
			SetDelegate(view.toggleBlood, "OnChangeToggleBlood");
			
			SetDelegate(view.buttonClose, "OnClickButtonClose");
			SetDelegate(view.buttonAccept, "OnClickButtonAccept");
			SetDelegate(view.buttonVerification, "OnClickButtonVerification");

			SetDelegate(view.buttonLangPrev, "OnClickButtonLangPrev");
			SetDelegate(view.buttonLangNext, "OnClickButtonLangNext");

			SetDelegate(view.buttonAuthors, "OnClickButtonAuthors");


			// Initial control values come from the stored options; the toggle is on only when
			// bloodSwitch holds 1.
			view.sliderSoundValue = ModelHost_Options.instance.soundVolume.value;
			view.sliderMusicValue = ModelHost_Options.instance.musicVolume.value;
			view.toggleBloodValue = ModelHost_Options.instance.bloodSwitch.value == 1;

		}

		protected override void OnInit() {
			base.OnInit();
		}

		protected override void OnFree() {
			base.OnFree();

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}


			DelDelegate(view.sliderSound);
			DelDelegate(view.sliderMusic);
			DelDelegate(view.toggleBlood);
			

			DelDelegate(view.buttonClose);
			DelDelegate(view.buttonAccept);
			DelDelegate(view.buttonVerification);

			DelDelegate(view.buttonLangPrev);
			DelDelegate(view.buttonLangNext);

			DelDelegate(view.buttonAuthors);

		}

		/// <summary>
		/// Wraps an index into 0 to _langCount-1. C# % keeps the dividend's sign, so negatives are
		/// shifted up: with 4 languages, -1 % 4 = -1, which becomes 3, and 4 % 4 gives 0.
		/// </summary>
		private int ModLang(int langIndex) {
			int mod = (langIndex % _langCount);
			return mod >= 0 ? mod : mod + _langCount;
		}


		private void OnClickButtonAuthors() {
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Authors);
		}

		private void OnClickButtonLangPrev() {
			// The current index moves first and the neighbours are derived from it, so the three
			// stay adjacent on the ring; with 3 languages and current 0, a Prev click gives
			// current 2, prev 1 and next 0.
			_langIndexCurr = ModLang(_langIndexCurr - 1);
			_langIndexPrev = ModLang(_langIndexCurr - 1);
			_langIndexNext = ModLang(_langIndexCurr + 1);

			_langCurr = _langList[_langIndexCurr];
			_langPrev = _langList[_langIndexPrev];
			_langNext = _langList[_langIndexNext];
			// The label shows the Language entry fetched for the new current index, while the
			// flags use the language names.
			view.labelLangCurr.text = IServiceLocalization_Local.instance.Get(_langIndexCurr, "Language");
			view.spriteLangPrev.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langPrev);
			view.spriteLangCurr.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langCurr);
			view.spriteLangNext.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langNext);
		}

		private void OnClickButtonLangNext() {
			_langIndexCurr = ModLang(_langIndexCurr + 1);
			_langIndexPrev = ModLang(_langIndexCurr - 1);
			_langIndexNext = ModLang(_langIndexCurr + 1);

			_langCurr = _langList[_langIndexCurr];
			_langPrev = _langList[_langIndexPrev];
			_langNext = _langList[_langIndexNext];
			view.labelLangCurr.text = IServiceLocalization_Local.instance.Get(_langIndexCurr, "Language");
			view.spriteLangPrev.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langPrev);
			view.spriteLangCurr.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langCurr);
			view.spriteLangNext.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langNext);
		}

		private void OnClickButtonAccept() {
			// Only here is the chosen language applied; the arrow buttons just move the preview.
			IServiceLocalization_Local.instance.SetLang(_langCurr);
		}

        
		private void OnClickLock(GameObject go) {
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonClose() {
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnChangeSliderSound() {
			ModelHost_Options.instance.soundVolume.SetValue(UIProgressBar.current.value);
			// Sound is throttled by time: a change at 2.00 s plays, one at 2.05 s is silent, and
			// one at 2.11 s plays again.
			if (view.acSlider && Time.time - tClip > 0.1f) {
				tClip = Time.time;
				ShadowTools.PlayAudioClip(view.acSlider, 1f, 0f);
			}
		}

		private void OnChangeSliderMusic() {
			ModelHost_Options.instance.musicVolume.SetValue(UIProgressBar.current.value);

		}

		private void OnChangeToggleBlood() {
			// Stored as 1 or 0, matching the == 1 read in OnPrep.
			ModelHost_Options.instance.bloodSwitch.SetValue(UIToggle.current.value ? 1 : 0);
		}

		private void OnClickButtonVerification() {
			IService_IronSource.Instance.Validate();
		}

		private void OnSwitchLayout(Layout_Name layout) {
			if (layout == Layout_Name.Common_Options) {

				// Refreshed before showing, so the picker starts from the language in effect and
				// any unaccepted browsing is discarded.
				UpdateWidgetLang();

				view.Show();
			} else {
				view.Hide();
			}
		}


		private void Update() {
		}


		private void UpdateWidgetLang() {
			_langList = Localization.knownLanguages;
			_langCount = _langList.Length;
			_langCurr = Localization.language;
			// Linear search for the active language; if it isn't found, _langIndexCurr keeps
			// whatever it held before.
			for (int i = 0; i < _langCount; i++) {
				if (_langList[i] == _langCurr) {
					_langIndexCurr = i;
					break;
				}
			}
			// Neighbours wrap, so the first language's previous entry is the last one.
			_langIndexPrev = ModLang(_langIndexCurr - 1);
			_langIndexNext = ModLang(_langIndexCurr + 1);

			_langPrev = _langList[_langIndexPrev];
			_langNext = _langList[_langIndexNext];

			view.labelLangCurr.text = IServiceLocalization_Local.instance.Get(_langIndexCurr, "Language");
			view.spriteLangPrev.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langPrev);
			view.spriteLangCurr.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langCurr);
			view.spriteLangNext.spriteName = IServiceLocalization_Local.instance.GetFlagIconName(_langNext);
		}
	}
}
