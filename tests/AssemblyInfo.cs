using Xunit;

// The stand-in engine holds one scene and one clock: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
