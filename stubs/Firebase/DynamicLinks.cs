// Stand-in for Firebase Dynamic Links (Firebase.DynamicLinks): GetShortLinkAsync shortens a long
// link to its own domain + "/" + a hash of it (4 characters, 17 for Unguessable); it fails while the
// engine reports no network. No link opens the game here, so DynamicLinkReceived is never raised.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.DynamicLinks
{
	public sealed class AndroidParameters
	{
		public AndroidParameters(string packageName)
		{
			PackageName = packageName;
		}

		public string PackageName { get; set; }
		public Uri FallbackUrl { get; set; }
		public int MinimumVersion { get; set; }
	}

	public sealed class IOSParameters
	{
		public IOSParameters(string bundleId)
		{
			BundleId = bundleId;
		}

		public string BundleId { get; set; }
		public string IPadBundleId { get; set; }
		public Uri FallbackUrl { get; set; }
		public Uri IPadFallbackUrl { get; set; }
		public string CustomScheme { get; set; }
		public string AppStoreId { get; set; }
		public string MinimumVersion { get; set; }
	}

	public sealed class GoogleAnalyticsParameters
	{
		public string Source { get; set; }
		public string Medium { get; set; }
		public string Campaign { get; set; }
		public string Term { get; set; }
		public string Content { get; set; }
	}

	public sealed class SocialMetaTagParameters
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public Uri ImageUrl { get; set; }
	}

	public sealed class DynamicLinkComponents
	{
		public DynamicLinkComponents(Uri link, string dynamicLinkDomain)
		{
			Link = link;
			DynamicLinkDomain = dynamicLinkDomain;
		}

		public Uri Link { get; set; }
		public string DynamicLinkDomain { get; set; }
		public AndroidParameters AndroidParameters { get; set; }
		public IOSParameters IOSParameters { get; set; }
		public GoogleAnalyticsParameters GoogleAnalyticsParameters { get; set; }
		public SocialMetaTagParameters SocialMetaTagParameters { get; set; }
	}

	public enum DynamicLinkPathLength
	{
		Default,
		Unguessable
	}

	public sealed class DynamicLinkOptions
	{
		public DynamicLinkPathLength PathLength { get; set; }
	}

	public struct ShortDynamicLink
	{
		public Uri Url { get; internal set; }
		public IEnumerable<string> Warnings { get; internal set; }
	}

	public sealed class ReceivedDynamicLink
	{
		public Uri Url { get; private set; }
	}

	public sealed class ReceivedDynamicLinkEventArgs : EventArgs
	{
		public ReceivedDynamicLink ReceivedDynamicLink { get; private set; }
	}

	public static class DynamicLinks
	{
		const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
		{
			// Handlers are not stored, so adding or removing one has no effect.
			add
			{
			}
			remove
			{
			}
		}

		public static Task<ShortDynamicLink> GetShortLinkAsync(Uri longDynamicLink, DynamicLinkOptions options)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return Task.FromException<ShortDynamicLink>(new InvalidOperationException("Dynamic link shortening failed: the network is not reachable"));
			}
			int length = options != null && options.PathLength == DynamicLinkPathLength.Unguessable ? 17 : 4;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(longDynamicLink.OriginalString));
			StringBuilder suffix = new StringBuilder();
			for (int i = 0; i < length; i++)
			{
				suffix.Append(Alphabet[hash[i] % Alphabet.Length]);
			}
			Uri shortLink = new Uri(longDynamicLink.Scheme + "://" + longDynamicLink.Authority + "/" + suffix);
			// Warnings is always empty here, while the Firebase service can return warnings with a
			// short link.
			return Task.FromResult(new ShortDynamicLink { Url = shortLink, Warnings = new string[0] });
		}
	}
}
