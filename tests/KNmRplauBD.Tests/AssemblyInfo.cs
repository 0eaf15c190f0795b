using Xunit;

// Mono's configuration reader, which every ServiceHost goes through, is not safe to use from two
// threads at once, so the test classes, each hosting a stand-in server, run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
