using Xunit;

// The tests create Windows Forms controls, which must not run on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
