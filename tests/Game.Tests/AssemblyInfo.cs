using Xunit;

// The engine stand-in, the run state (Statics) and the save folder are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
