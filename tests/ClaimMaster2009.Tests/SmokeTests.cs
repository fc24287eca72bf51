using Xunit;

public class SmokeTests
{
    [Fact]
    public unsafe void HeapBlocksLieBelowTwoGiB()
    {
        void* p = Module1.@new(100);
        Assert.True((long)p < int.MaxValue);
        Module1.delete(p);
    }
}
