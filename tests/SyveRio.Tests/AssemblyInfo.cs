using Xunit;

// The app keeps process-wide statics (MAUI's Application, Preferences), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
