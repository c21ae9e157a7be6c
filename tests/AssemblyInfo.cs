using Xunit;

// The tests share the stand-ins and the relay's hub connections, and several wait on timed calls.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
