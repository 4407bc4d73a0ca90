/*
 * Shows a coin or star balance, and after the first set plays an up or down effect with a sound
 * whenever the balance changes.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Item_WalletCurrency : MonoBehaviour
	{
		public UILabel labelCash;
		public ParticleSystem fxCashUp;
		public ParticleSystem fxCashDown;
		public AudioClip acCashUp;
		public AudioClip acCashDown;

		/// <summary>
		/// -1 marks that no value has been set yet, so the first assignment after Awake only writes
		/// the label.
		/// </summary>
		private int _cash = -1;
		public Model_Wallet.Currency currency = Model_Wallet.Currency.Coins;

		public int cash
		{
			set
			{
				if (labelCash)
				{
					switch (currency)
					{
						case Model_Wallet.Currency.Coins:
							// "##,0" adds group separators, so 1234567 shows as "1,234,567" under
							// an English culture.
							labelCash.text = value.ToString("##,0") + "[Currency_Coins]";
							break;
						case Model_Wallet.Currency.Stars:
							labelCash.text = value.ToString("##,0") + "[Currency_Stars]";
							break;
					}
				}

				// The effect needs both the particle system and the clip to be assigned; if either
				// is missing, nothing plays.
				if (_cash != -1 && _cash < value && fxCashUp && acCashUp)
				{
					fxCashUp.Play();
					AudioSource.PlayClipAtPoint(acCashUp, Vector3.zero);
				}

				if (_cash != -1 && _cash > value && fxCashDown && acCashDown)
				{
					fxCashDown.Play();
					AudioSource.PlayClipAtPoint(acCashDown, Vector3.zero);
				}

				_cash = value;
			}
		}

		protected void Awake()
		{
			_cash = -1;
		}
	}
}
