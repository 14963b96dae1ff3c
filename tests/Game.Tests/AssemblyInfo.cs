using Xunit;

// The engine stand-in keeps one frame loop and static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
