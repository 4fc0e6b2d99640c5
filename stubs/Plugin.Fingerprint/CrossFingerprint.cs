// Stand-in for Plugin.Fingerprint: the device's fingerprint reader, whose prompt is answered like an alert on the current page.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
	public static class CrossFingerprint
	{
		public static IFingerprint Current { get; set; } = new FingerprintReader();

		// The prompt here is an alert on the current page, so it needs no activity.
		public static void SetCurrentActivityResolver(Func<object> resolver)
		{
		}
	}

	class FingerprintReader : IFingerprint
	{
		public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

		public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config)
		{
			var page = Application.Current.Windows[0].Page;
			var authenticated = await page.DisplayAlertAsync(config.Title, config.Reason, "OK", "Cancel");
			return new FingerprintAuthenticationResult { Authenticated = authenticated };
		}
	}
}

namespace Plugin.Fingerprint.Abstractions
{
	public interface IFingerprint
	{
		Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
		Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config);
	}

	public class AuthenticationRequestConfiguration
	{
		public AuthenticationRequestConfiguration(string title, string reason)
		{
			Title = title;
			Reason = reason;
		}

		public string Title { get; }
		public string Reason { get; }
		public bool AllowAlternativeAuthentication { get; set; }
	}

	public class FingerprintAuthenticationResult
	{
		public bool Authenticated { get; set; }
	}
}
