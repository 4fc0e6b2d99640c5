using Xunit;

namespace SyveRio.Tests;

// MAUI keeps process-wide statics: every test class joins this one collection, run one at a time.
[CollectionDefinition("maui", DisableParallelization = true)]
public class MauiCollection { }
