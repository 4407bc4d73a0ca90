namespace LorvoTix.Shadow
{
	/// <summary>
	/// A command lives once: the first use creates it and runs OnInstance.
	/// </summary>
	public class Command<T> where T : Command<T>, new()
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new T();
					_instance.OnInstance();
					ShadowDebug.Log(typeof(T).Name + "::instance was created");
				}
				return _instance;
			}
		}

		public static T Instantiate()
		{
			return instance;
		}

		protected virtual void OnInstance()
		{
		}
	}
}
