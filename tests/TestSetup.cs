// The test classes open WinForms windows under Mono: run them one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
