using Xunit;

// Every test shares the one queue and HIS database, and some swap the settings files: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
