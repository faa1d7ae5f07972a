using Xunit;

// The host stand-in keeps one in-memory database per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
