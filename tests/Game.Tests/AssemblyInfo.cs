using Xunit;

// The game keeps its state in singletons (model, message broker, save system, scene objects), so
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
