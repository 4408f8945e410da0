// The engine stand-in is one static world: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
