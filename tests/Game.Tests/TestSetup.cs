// The engine stand-in is one shared static world, as Unity's player is: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
