using Xunit;

// The program's services, caches and the stand-ins are singletons: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
