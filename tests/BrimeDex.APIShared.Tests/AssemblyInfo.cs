using Xunit;

// The library's caches and settings are process-wide, and FlushAll empties every cache.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
