using Xunit;

// The engine stand-in, the injector and the game's services are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
