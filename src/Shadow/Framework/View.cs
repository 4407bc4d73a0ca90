using System;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// A panel view. Bind&lt;M&gt;() makes every view of type T carry mediator M: those already
	/// in the scene get it at once, later ones when they wake.
	/// </summary>
	public class View<T> : MonoBehaviour where T : View<T>
	{
		private static Type _mediatorType;

		public static void Bind<TMEDIATOR>() where TMEDIATOR : Mediator<T>
		{
			_mediatorType = typeof(TMEDIATOR);

			foreach (T view in FindObjectsOfType<T>())
			{
				view.AttachMediator();
			}
		}

		private void Awake()
		{
			AttachMediator();
		}

		private void AttachMediator()
		{
			if (_mediatorType != null && GetComponent(_mediatorType) == null)
			{
				gameObject.AddComponent(_mediatorType);
			}
		}
	}
}
