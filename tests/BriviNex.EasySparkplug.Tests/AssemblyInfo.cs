using Xunit;

// The tests share the process-wide Sparkplug infrastructure and the machine's two cores; they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
