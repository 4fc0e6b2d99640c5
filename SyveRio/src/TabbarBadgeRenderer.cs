/*
 * Shows a red numbered badge on a Shell bottom tab, following BadgeCounterService. The renderer
 * swaps in its own appearance tracker. On its first SetAppearance call, the tracker creates the
 * badge on menu item 1, hides it and subscribes to the static CountChanged event. Dispose removes
 * that subscription.
 */
using Google.Android.Material.Badge;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Navigation;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Controls.Platform.Compatibility;
using Microsoft.Maui.Platform;
using SyveRio.Services.BadgeCounterService;

namespace SyveRio
{
	public class TabbarBadgeRenderer : ShellRenderer
	{
		protected override IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem)
		{
			return new BadgeShellBottomNavViewAppearanceTracker(this, shellItem);
		}
	}

	class BadgeShellBottomNavViewAppearanceTracker : ShellBottomNavViewAppearanceTracker
	{
		BadgeDrawable badgeDrawable;

		public BadgeShellBottomNavViewAppearanceTracker(IShellContext shellContext, ShellItem shellItem)
			: base(shellContext, shellItem)
		{
		}

		public override void SetAppearance(BottomNavigationView bottomView, IShellAppearanceElement appearance)
		{
			base.SetAppearance(bottomView, appearance);

			// The null check makes badge creation and the subscription happen only once, even
			// though SetAppearance can run repeatedly.
			if (badgeDrawable is null)
			{
				badgeDrawable = bottomView.GetOrCreateBadge(1);
				UpdateBadge(0);
				BadgeCounterService.CountChanged += OnCountChanged;
			}
		}

		void OnCountChanged(object sender, int newCount) =>
			UpdateBadge(newCount);

		void UpdateBadge(int count)
		{
			if (badgeDrawable is not null)
			{
				// A zero or negative count hides the badge. A count of 3 shows "3" in white on
				// red.
				if (count <= 0)
				{
					badgeDrawable.SetVisible(false);
					return;
				}

				badgeDrawable.Number = count;
				badgeDrawable.BackgroundColor = Colors.Red.ToPlatform().ToArgb();
				badgeDrawable.BadgeTextColor = Colors.White.ToPlatform().ToArgb();
				badgeDrawable.SetVisible(true);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// The event is static, so without this the service would keep the tracker alive and
			// keep calling it.
			BadgeCounterService.CountChanged -= OnCountChanged;
		}
	}
}
