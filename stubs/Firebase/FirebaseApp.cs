// Stand-in for the Firebase SDK for Unity's app core (Firebase.FirebaseApp, DependencyStatus): the
// stand-in needs nothing on the device, so the dependency check answers Available.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableOther
	}

	public static class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}
