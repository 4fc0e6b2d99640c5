// Stand-in for the phone's screen and touch: starts the installed app (through stubs/Android's Handset), shows the
// current screen as text with its elements numbered in visual order, and carries out a person's commands.
// It shows, taps, types and delivers; what the app computes comes from the app.
using System.Collections;
using System.Reflection;
using System.Text;
using Android;
using Microsoft.Maui.Controls.Internals;

namespace Phone
{
	public sealed class PhoneHost : IDisposable
	{
		public const string Help =
			"commands: tap N | type N text | back | answer BUTTON-or-TEXT | push key=value ... | notification N | network on|off | quit";

		/// <summary>The Preferences keys the app's Settings reads its server addresses from; --api writes each of them.</summary>
		public static readonly string[] ApiKeys = ["BaseUrl", "URL", "ImagesBaseUrl", "HyperPayURL"];

		readonly List<Shown> shown = new();

		/// <summary>Installs the app with its data in <paramref name="dataFolder"/>; <paramref name="api"/> is the server's address.</summary>
		public PhoneHost(Assembly app, string dataFolder, string? api = null)
		{
			// Each start is a new process on a phone: no recipient of an earlier start is left.
			CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
			CommunityToolkit.Mvvm.Messaging.StrongReferenceMessenger.Default.Reset();
			Handset = new Handset(app, dataFolder);
			// The push registration is the install's: the token it was given is kept in its data folder.
			TokenFile = Path.Combine(Handset.DataFolder, "push_token");
			Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Start(File.Exists(TokenFile) ? File.ReadAllText(TokenFile) : null);
			if (api != null)
				foreach (var key in ApiKeys)
					Handset.Preferences.Set(key, api.TrimEnd('/'));
		}

		public Handset Handset { get; }

		string TokenFile { get; }

		/// <summary>How long the main thread must stay quiet before the screen is read.</summary>
		public TimeSpan Settle { get; set; } = TimeSpan.FromMilliseconds(150);

		public async Task StartAsync()
		{
			await Handset.StartAsync();
			await IdleAsync();
			// The push service gives a new install its token once the app runs.
			if (Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Token == null)
			{
				var token = Guid.NewGuid().ToString("N");
				File.WriteAllText(TokenFile, token);
				Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.GiveToken(token);
			}
		}

		/// <summary>Waits until the main thread is quiet; a main thread busy for 10 s is an app not responding, as Android says.</summary>
		public async Task IdleAsync()
		{
			try
			{
				await Handset.Ui.IdleAsync(Settle).WaitAsync(TimeSpan.FromSeconds(10));
			}
			catch (TimeoutException)
			{
				throw new TimeoutException("The app is not responding: its main thread stays busy.");
			}
		}

		/// <summary>Runs on the app's main thread.</summary>
		public Task<T> OnUi<T>(Func<T> func) => Handset.Ui.InvokeAsync(func);

		public Task OnUi(Action action) => Handset.Ui.InvokeAsync(action);

		/// <summary>The page the person sees (the top modal page, or the Shell's current page).</summary>
		public Task<Page?> PageAsync() => OnUi(() => CurrentPage(out _));

		/// <summary>Reads the current screen once the app is quiet.</summary>
		public async Task<string> ScreenAsync()
		{
			await IdleAsync();
			return await OnUi(Describe);
		}

		/// <summary>Reads the screen until it satisfies <paramref name="condition"/>, or the time is up.</summary>
		public async Task<string> WaitForAsync(Func<string, bool> condition, TimeSpan? timeout = null)
		{
			var until = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
			var screen = await ScreenAsync();
			while (!condition(screen) && DateTime.UtcNow < until)
			{
				await Task.Delay(50);
				screen = await ScreenAsync();
			}
			return screen;
		}

		/// <summary>Carries out one command line and returns the screen that follows.</summary>
		public async Task<string> RunAsync(string line)
		{
			var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (shown.Count == 0)
				await ScreenAsync();
			switch (parts[0])
			{
				case "tap":
					await OnUi(() => Tap(Numbered(parts)));
					break;
				case "type":
					await OnUi(() => Type(Numbered(parts), parts.Length > 2 ? parts[2] : ""));
					break;
				case "back":
					if (!await OnUi(CloseFlyout))
						await Handset.BackAsync();
					break;
				case "answer":
					await OnUi(() => Answer(line.Trim().Substring("answer".Length).Trim()));
					break;
				case "push":
					var data = line.Trim().Substring("push".Length)
						.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
						.ToDictionary(p => p[0], p => p.Length > 1 ? p[1].Replace('_', ' ') : "");
					await Handset.DeliverPushAsync(data);
					// The Firebase plugin hears the message too, and tells the app on its main thread.
					Handset.Ui.Dispatch(() => Plugin.Firebase.CloudMessaging.CrossFirebaseCloudMessaging.Current.Receive(data));
					break;
				case "notification":
					Handset.OpenNotification(int.Parse(parts[1]) - 1);
					break;
				case "network":
					// The phone's connection, as the quick settings' aeroplane mode turns it off and on.
					await OnUi(() => Handset.Connectivity.NetworkAccess = parts.Length > 1 && parts[1] == "off" ? Microsoft.Maui.Networking.NetworkAccess.None : Microsoft.Maui.Networking.NetworkAccess.Internet);
					break;
				default:
					throw new ArgumentException(Help);
			}
			return await ScreenAsync();
		}

		/// <summary>The back key first closes an open flyout, as the drawer does on a phone.</summary>
		bool CloseFlyout()
		{
			if (Window?.Page is not Shell { FlyoutIsPresented: true } shell)
				return false;
			shell.FlyoutIsPresented = false;
			return true;
		}

		Shown Numbered(string[] parts)
		{
			if (parts.Length < 2 || !int.TryParse(parts[1], out var n) || n < 1 || n > shown.Count)
				throw new ArgumentException($"no element {(parts.Length > 1 ? parts[1] : "")} on screen");
			return shown[n - 1];
		}

		public void Dispose() => Handset.Dispose();

		// ---- what is on screen ----

		sealed record Shown(string Kind, string Text, Element Element, object? ListItem = null, Element? List = null);

		Window? Window => (Handset.Activity as Microsoft.Maui.MauiAppCompatActivity)?.Window;

		Page? CurrentPage(out Shell? shell)
		{
			shell = Window?.Page as Shell;
			var root = Window?.Page;
			if (root == null)
				return null;
			if (root.Navigation.ModalStack.LastOrDefault() is Page modal)
				return Innermost(modal);
			return shell != null ? shell.CurrentPage : Innermost(root);
		}

		static Page Innermost(Page page) => page switch
		{
			NavigationPage navigation when navigation.CurrentPage != null => Innermost(navigation.CurrentPage),
			TabbedPage tabbed when tabbed.CurrentPage != null => Innermost(tabbed.CurrentPage),
			FlyoutPage flyout => Innermost(flyout.Detail),
			_ => page,
		};

		string Describe()
		{
			shown.Clear();
			var text = new StringBuilder();
			var page = CurrentPage(out var shell);
			var flyoutOpen = shell != null && shell.FlyoutIsPresented && page == shell.CurrentPage;
			if (flyoutOpen)
			{
				text.AppendLine("== menu ==");
				Walk(shell!.FlyoutHeader as Element ?? shell.FlyoutHeaderTemplate?.CreateContent() as Element, text, shell);
				if (shell.FlyoutContent is Element content)
					Walk(content, text, shell);
				else
					foreach (var element in ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(g => g))
						Add(text, "menu", element is BaseShellItem b ? b.Title : ((MenuItem)element).Text, element);
				Walk(shell.FlyoutFooter as Element ?? shell.FlyoutFooterTemplate?.CreateContent() as Element, text, shell);
			}
			else if (page != null)
			{
				var titleView = Shell.GetTitleView(page) as Element;
				var title = !string.IsNullOrEmpty(page.Title) ? page.Title : titleView != null ? TextOf(titleView) : "";
				text.AppendLine($"== {(string.IsNullOrEmpty(title) ? page.GetType().Name : title)} ==");
				foreach (var item in page.ToolbarItems)
					Add(text, "toolbar", item.Text, item);
				skip = titleView;
				Walk(page, text, null);
				if (shell != null && page == shell.CurrentPage)
				{
					if (shell.FlyoutBehavior == FlyoutBehavior.Flyout)
						Add(text, "menu", "☰", shell);
					var sections = shell.CurrentItem?.Items.Where(s => s.IsVisible).ToList() ?? new();
					if (sections.Count > 1)
						foreach (var section in sections)
							Add(text, "tab", section == shell.CurrentItem!.CurrentItem ? $"[{section.Title}]" : section.Title, section);
				}
			}
			else
				text.AppendLine("== (no page) ==");
			if (AiForms.Dialogs.Toast.Instance.Shown is { } toast)
				text.AppendLine($"   toast: {TextOf(toast)}");
			foreach (var dialog in Handset.Dialogs.ToList())
				text.AppendLine($"   {dialog.Kind}: {dialog.Title} {dialog.Message} {string.Join(" ", dialog.Buttons.Select(b => $"[{b}]"))}".TrimEnd());
			var notifications = Handset.Notifications;
			for (var i = 0; i < notifications.Count; i++)
				text.AppendLine($"   notification {i + 1}: {notifications[i].Title}: {notifications[i].Text}");
			return text.ToString().TrimEnd();
		}

		void Add(StringBuilder text, string kind, string? label, Element element, object? listItem = null, Element? list = null)
		{
			shown.Add(new Shown(kind, label ?? "", element, listItem, list));
			text.AppendLine($"{shown.Count,3} {kind}: {label}");
		}

		static IEnumerable<Element> Children(Element element)
		{
			var children = ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
			return element is Grid ? children.OrderBy(c => Grid.GetRow((BindableObject)c)).ThenBy(c => Grid.GetColumn((BindableObject)c)) : children;
		}

		static TapGestureRecognizer? TapOf(Element element) =>
			(element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

		static string TextOf(Element element)
		{
			var texts = new List<string>();
			void Collect(Element e)
			{
				if (e is VisualElement { IsVisible: false })
					return;
				var t = e switch { Label l => LabelText(l), Button b => b.Text, InputView i => i.Text, _ => null };
				if (!string.IsNullOrWhiteSpace(t))
					texts.Add(t.Trim());
				foreach (var c in Children(e))
					Collect(c);
			}
			Collect(element);
			return string.Join(" | ", texts);
		}

		static string? LabelText(Label label) =>
			label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;

		/// <summary>Shown already (the title view is the screen's title).</summary>
		Element? skip;

		void Walk(Element? element, StringBuilder text, Element? list)
		{
			if (element == null || element == skip || element is VisualElement { IsVisible: false })
				return;
			switch (element)
			{
				case Button button:
					Add(text, "button", button.Text, button);
					return;
				case ImageButton image:
					Add(text, "button", SemanticProperties.GetDescription(image) ?? image.Source?.ToString(), image);
					return;
				case Entry or Editor or SearchBar:
					var input = (InputView)element;
					var value = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? "***" : input.Text;
					Add(text, "entry", $"{input.Placeholder}: {value}", input);
					return;
				case Switch toggle:
					Add(text, "switch", toggle.IsToggled ? "on" : "off", toggle);
					return;
				case CheckBox check:
					Add(text, "check", check.IsChecked ? "[x]" : "[ ]", check);
					return;
				case Picker picker:
					Add(text, "picker", $"{picker.Title}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null)}", picker);
					return;
				case DatePicker date:
					Add(text, "date", $"{date.Date:yyyy-MM-dd}", date);
					return;
				case WebView web:
					Add(text, "web", web.Source switch { UrlWebViewSource u => u.Url, HtmlWebViewSource h => h.Html, _ => null }, web);
					WalkPage(web, text);
					return;
				case ActivityIndicator { IsRunning: true } busy:
					Add(text, "busy", "...", busy);
					return;
				case Label label when TapOf(label) != null:
					Add(text, "tap", LabelText(label), label);
					return;
				case Label label:
					if (!string.IsNullOrWhiteSpace(LabelText(label)))
						Add(text, "label", LabelText(label), label);
					return;
				case ItemsView or ListView:
					WalkItems(element, text);
					return;
				case View view when TapOf(view) != null:
					Add(text, "tap", TextOf(view), view);
					return;
			}
			foreach (var child in Children(element))
				Walk(child, text, list);
		}

		static readonly HttpClient browser = new();

		/// <summary>The web view's engine: the page at its address, its paragraphs as labels and its links to tap.</summary>
		void WalkPage(WebView web, StringBuilder text)
		{
			if (web.Source is not UrlWebViewSource { Url: { } url } || !Uri.TryCreate(url, UriKind.Absolute, out var address) || !address.Scheme.StartsWith("http"))
				return;
			string html;
			try { html = browser.GetStringAsync(address).GetAwaiter().GetResult(); }
			catch (HttpRequestException e) { Add(text, "label", $"(page not loaded: {e.Message})", web); return; }
			foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(html, "<(h\\d|p)>(.*?)</\\1>|<a href=\"([^\"]*)\">(.*?)</a>"))
				if (m.Groups[3].Success)
					Add(text, "link", System.Net.WebUtility.HtmlDecode(m.Groups[4].Value), web, new Uri(address, System.Net.WebUtility.HtmlDecode(m.Groups[3].Value)));
				else
					Add(text, "label", System.Net.WebUtility.HtmlDecode(m.Groups[2].Value), web);
		}

		void WalkItems(Element list, StringBuilder text)
		{
			var (source, template, grouped) = list switch
			{
				ItemsView items => (items.ItemsSource, items.ItemTemplate, items is GroupableItemsView { IsGrouped: true }),
				ListView view => (view.ItemsSource, view.ItemTemplate, view.IsGroupingEnabled),
				_ => (null, null, false),
			};
			if (source == null || !source.Cast<object>().Any())
			{
				if (list is ItemsView { EmptyView: string empty })
					Add(text, "label", empty, list);
				else if (list is ItemsView { EmptyView: Element emptyView })
					Walk(emptyView, text, null);
				else if (list is ItemsView { EmptyViewTemplate: { } emptyTemplate } && Realize(list, emptyTemplate, null) is { } emptyContent)
					Walk(emptyContent, text, null);
				return;
			}
			// A carousel shows one item at a time.
			if (list is CarouselView carousel)
				source = source.Cast<object>().Skip(carousel.Position).Take(1).ToList();
			foreach (var entry in source)
			{
				// A group's header stands above its items.
				if (grouped && list is GroupableItemsView { GroupHeaderTemplate: { } header } && Realize(list, header, entry) is { } headerView)
					Walk(headerView, text, null);
				foreach (var item in grouped && entry is IEnumerable group and not string ? group.Cast<object>() : [entry])
				{
					var view = Realize(list, template, item);
					if (view is VisualElement { IsVisible: false })
						continue;
					var label = view == null ? item?.ToString() : TextOf(view);
					Add(text, "item", label, view ?? list, item, list);
					if (view != null)
						foreach (var child in Children(view))
							WalkControls(child, text, label);
				}
			}
		}

		/// <summary>The controls inside a list item (its texts are already on the item's line).</summary>
		void WalkControls(Element element, StringBuilder text, string? itemText)
		{
			if (element is VisualElement { IsVisible: false })
				return;
			// A tappable frame around the whole item is the item itself.
			if (TapOf(element) != null && element is not (Button or ImageButton or InputView) && TextOf(element) == itemText)
				return;
			// A list inside the item shows its own items.
			if (element is ItemsView or ListView)
			{
				WalkItems(element, text);
				return;
			}
			if (element is Button or ImageButton or InputView or Switch or CheckBox or Picker || TapOf(element) != null)
			{
				var before = shown.Count;
				Walk(element, new StringBuilder(), null);
				for (var i = before; i < shown.Count; i++)
					text.AppendLine($"{i + 1,3}   {shown[i].Kind}: {shown[i].Text}");
				return;
			}
			foreach (var child in Children(element))
				WalkControls(child, text, itemText);
		}

		static Element? Realize(Element list, DataTemplate? template, object? item)
		{
			if (template is DataTemplateSelector selector)
				template = selector.SelectTemplate(item, list);
			var content = template?.CreateContent();
			var view = content is ViewCell cell ? cell.View : content as View;
			if (content is TextCell textCell)
			{
				textCell.BindingContext = item;
				view = new Label { Text = $"{textCell.Text} {textCell.Detail}".Trim() };
			}
			if (view == null)
				return null;
			view.BindingContext = item;
			view.Parent = list;
			return view;
		}

		// ---- what the person does ----

		void Tap(Shown target)
		{
			switch (target.Element)
			{
				case Button button:
					button.SendClicked();
					break;
				case ImageButton image:
					image.SendClicked();
					break;
				case Switch toggle:
					toggle.IsToggled = !toggle.IsToggled;
					break;
				case CheckBox check:
					check.IsChecked = !check.IsChecked;
					break;
				case ToolbarItem toolbar:
					((IMenuItemController)toolbar).Activate();
					break;
				case Shell shell:
					shell.FlyoutIsPresented = true;
					break;
				case ShellSection section:
					var shellItem = (ShellItem)section.Parent;
					if (((IShellItemController)shellItem).ProposeSection(section))
						shellItem.CurrentItem = section;
					break;
				case BaseShellItem or MenuItem when target.Kind == "menu":
					((IShellController)Shell.Current).OnFlyoutItemSelected(target.Element);
					break;
				case InputView input:
					input.Focus();
					break;
				case WebView web when target.ListItem is Uri link:
					// A link is followed unless the app's Navigating handler cancels it.
					var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, link.AbsoluteUri);
					((IWebViewController)web).SendNavigating(navigating);
					if (!navigating.Cancel)
						web.Source = link.AbsoluteUri;
					break;
				default:
					if (target.ListItem != null && (TapUp(target.Element, target.List) ?? TapDown(target.Element, target.Text)) is { } tap)
						Execute(tap.Recognizer, tap.View);
					else if (target.ListItem != null)
						Select(target.List!, target.ListItem);
					else if (TapUp(target.Element, null) is { } gesture)
						Execute(gesture.Recognizer, gesture.View);
					else
						throw new ArgumentException($"{target.Kind} \"{target.Text}\" does nothing when tapped");
					break;
			}
		}

		static (TapGestureRecognizer Recognizer, View View)? TapUp(Element? element, Element? stop)
		{
			for (; element != null && element != stop; element = element.Parent)
				if (TapOf(element) is { } tap)
					return (tap, (View)element);
			return null;
		}

		/// <summary>The tappable view inside a list item that holds all of the item's text.</summary>
		static (TapGestureRecognizer Recognizer, View View)? TapDown(Element element, string itemText)
		{
			foreach (var child in Children(element))
			{
				if (child is VisualElement { IsVisible: false })
					continue;
				if (TapOf(child) is { } tap && TextOf(child) == itemText)
					return (tap, (View)child);
				if (TapDown(child, itemText) is { } inner)
					return inner;
			}
			return null;
		}

		static readonly MethodInfo? SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>What the platform's gesture handling does for a tap: the recognizer raises Tapped and runs its command.</summary>
		static void Execute(TapGestureRecognizer tap, View view)
		{
			if (SendTapped != null)
				SendTapped.Invoke(tap, [view, null]);
			else if (tap.Command?.CanExecute(tap.CommandParameter) == true)
				tap.Command.Execute(tap.CommandParameter);
		}

		static void Select(Element list, object item)
		{
			switch (list)
			{
				case SelectableItemsView items when items.SelectionMode == SelectionMode.Multiple:
					if (!items.SelectedItems.Remove(item))
						items.SelectedItems.Add(item);
					break;
				case SelectableItemsView items:
					items.SelectedItem = item;
					break;
				case ListView view:
					view.SelectedItem = item;
					break;
				default:
					throw new ArgumentException("this list cannot be selected");
			}
		}

		static void Type(Shown target, string value)
		{
			switch (target.Element)
			{
				case Entry entry:
					entry.Text = value;
					entry.SendCompleted();
					break;
				case InputView input:
					input.Text = value;
					break;
				case Picker picker:
					picker.SelectedIndex = picker.Items.IndexOf(picker.Items.First(i => i.Equals(value, StringComparison.OrdinalIgnoreCase)));
					break;
				case DatePicker date:
					date.Date = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
					break;
				default:
					throw new ArgumentException($"{target.Kind} \"{target.Text}\" takes no text");
			}
		}

		/// <summary>Answers the dialog on top: a button's number or text; for a prompt, the text typed before its accept button.</summary>
		void Answer(string answer)
		{
			var dialog = Handset.Dialogs.LastOrDefault() ?? throw new ArgumentException("no dialog on screen");
			if (int.TryParse(answer, out var n) && n >= 1 && n <= dialog.Buttons.Count && dialog.Kind != "prompt")
				answer = dialog.Buttons[n - 1];
			if (dialog.Kind == "prompt" && !dialog.Buttons.Contains(answer, StringComparer.OrdinalIgnoreCase))
			{
				dialog.Text = answer;
				answer = dialog.Buttons.First(b => b != dialog.Cancel);
			}
			dialog.Press(answer);
		}
	}
}
