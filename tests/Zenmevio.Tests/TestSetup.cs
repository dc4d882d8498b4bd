using Xunit;

// The program keeps much of its state in statics (the logger, the settings, the timers):
// test classes run one after another, not side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
