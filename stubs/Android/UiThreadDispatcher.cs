// Stand-in for the Android main (UI) looper: one thread with a SynchronizationContext, given to MAUI as its dispatcher.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Android
{
	public sealed class UiThreadDispatcher : IDispatcher, IDispatcherProvider, IDisposable
	{
		readonly BlockingCollection<Action> queue = new();
		readonly Thread thread;

		public UiThreadDispatcher()
		{
			thread = new Thread(Loop) { IsBackground = true, Name = "main" };
			thread.Start();
		}

		/// <summary>An exception that escaped an action run on this thread.</summary>
		public event Action<Exception>? UnhandledException;

		public IDispatcher? GetForCurrentThread() => this;

		public bool IsDispatchRequired => Thread.CurrentThread != thread;

		public bool Dispatch(Action action)
		{
			try
			{
				queue.Add(action);
				return true;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		public bool DispatchDelayed(TimeSpan delay, Action action)
		{
			_ = Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
			return true;
		}

		public IDispatcherTimer CreateTimer() => new Timer(this);

		public Task InvokeAsync(Action action) => InvokeAsync(() => { action(); return true; });

		public Task<T> InvokeAsync<T>(Func<T> func) => InvokeAsync(() => Task.FromResult(func()));

		public Task InvokeAsync(Func<Task> func) => InvokeAsync(async () => { await func(); return true; });

		public Task<T> InvokeAsync<T>(Func<Task<T>> func)
		{
			var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			if (!Dispatch(async () =>
			{
				try { done.SetResult(await func()); }
				catch (Exception e) { done.SetException(e); }
			}))
				done.SetException(new ObjectDisposedException(nameof(UiThreadDispatcher)));
			return done.Task;
		}

		/// <summary>Waits until the queue is empty and stays so for a short while (work the app posted has run).</summary>
		public async Task IdleAsync(TimeSpan quiet)
		{
			var quietSince = DateTime.UtcNow;
			while (DateTime.UtcNow - quietSince < quiet)
			{
				if (queue.Count > 0)
					quietSince = DateTime.UtcNow;
				await InvokeAsync(() => { });
				await Task.Delay(10);
			}
		}

		/// <summary>
		/// Ends the queue, so later Dispatch calls return false and the thread stops once the
		/// actions already queued have run; Android's main looper, unlike this stub, cannot be
		/// quit.
		/// </summary>
		public void Dispose() => queue.CompleteAdding();

		void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new Context(this));
			foreach (var action in queue.GetConsumingEnumerable())
			{
				// An exception from an action goes to UnhandledException and the loop keeps
				// running, unlike Android's main looper, where an uncaught exception ends the app.
				try { action(); }
				catch (Exception e) { UnhandledException?.Invoke(e); }
			}
		}

		sealed class Context(UiThreadDispatcher dispatcher) : SynchronizationContext
		{
			public override void Post(SendOrPostCallback callback, object? state) => dispatcher.Dispatch(() => callback(state));

			public override void Send(SendOrPostCallback callback, object? state)
			{
				if (!dispatcher.IsDispatchRequired)
					callback(state);
				else
					dispatcher.InvokeAsync(() => callback(state)).GetAwaiter().GetResult();
			}

			public override SynchronizationContext CreateCopy() => this;
		}

		sealed class Timer(UiThreadDispatcher dispatcher) : IDispatcherTimer
		{
			System.Threading.Timer? timer;

			public TimeSpan Interval { get; set; }
			public bool IsRepeating { get; set; } = true;
			public bool IsRunning => timer != null;
			public event EventHandler? Tick;

			public void Start()
			{
				Stop();
				timer = new System.Threading.Timer(_ => dispatcher.Dispatch(() =>
				{
					if (!IsRunning) return;
					if (!IsRepeating) Stop();
					Tick?.Invoke(this, EventArgs.Empty);
				}), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
			}

			public void Stop()
			{
				timer?.Dispose();
				timer = null;
			}
		}
	}
}
