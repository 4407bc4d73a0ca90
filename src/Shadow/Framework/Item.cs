using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// A list row made from a prefab: Bind hands it its model and runs OnInit, Free runs OnFree
	/// before the row is destroyed.
	/// </summary>
	public class Item<T> : MonoBehaviour
	{
		protected T _model;

		public void Bind(T model)
		{
			_model = model;
			OnInit();
		}

		public void Free()
		{
			OnFree();
		}

		protected virtual void OnInit()
		{
		}

		protected virtual void OnFree()
		{
		}
	}
}
