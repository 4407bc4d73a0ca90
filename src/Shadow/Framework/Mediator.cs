using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Sits beside its view. The scene's context view prepares and starts every mediator before
	/// itself (OnPrep, then OnInit); a mediator that comes later does it on its own Start. OnFree
	/// runs when it is destroyed.
	/// </summary>
	public class Mediator<TVIEW> : MonoBehaviour, IPlatform where TVIEW : View<TVIEW>
	{
		private TVIEW _view;
		private bool _prepared;
		private bool _initialized;
		private bool _freed;

		public TVIEW view
		{
			get
			{
				if (_view == null)
				{
					_view = GetComponent<TVIEW>();
				}
				return _view;
			}
		}

		protected virtual void OnPrep()
		{
		}

		protected virtual void OnInit()
		{
		}

		protected virtual void OnFree()
		{
		}

		/// <summary>
		/// A mediator is created by its view's binding, so it has nothing to create or bind itself.
		/// </summary>
		void IPlatform.OnInst()
		{
		}

		void IPlatform.OnBind()
		{
		}

		void IPlatform.OnPrep()
		{
			if (!_prepared)
			{
				_prepared = true;
				OnPrep();
			}
		}

		void IPlatform.OnInit()
		{
			((IPlatform)this).OnPrep();
			if (!_initialized)
			{
				_initialized = true;
				OnInit();
			}
		}

		void IPlatform.OnFree()
		{
			if (_prepared && !_freed)
			{
				_freed = true;
				OnFree();
			}
		}

		private void Start()
		{
			((IPlatform)this).OnInit();
		}

		private void OnDestroy()
		{
			((IPlatform)this).OnFree();
		}
	}
}
