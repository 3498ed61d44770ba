using Xunit;

// The Unity stand-in keeps one world of objects, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
