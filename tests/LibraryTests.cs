/*
 * Checks two library calls: the Singleton base gives one shared instance and refuses a direct
 * construction after it, and Shuffle reorders a list in place without losing any element.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Job 24: the library calls.</summary>
public class LibraryTests
{
    class Registry : Singleton<Registry> { }

    [Fact]
    public void SingletonGivesOneInstanceAndRefusesAManualConstructionAfterIt()
    {
        Assert.Same(Registry.Instance, Registry.Instance);
        Assert.Throws<InvalidOperationException>(() => new Registry());
    }

    [Fact]
    public void ShufflePermutesTheListInPlace()
    {
        var list = Enumerable.Range(0, 50).ToList();
        list.Shuffle();
        // With 50 elements, a shuffle that leaves the order unchanged is a 1 in 50! chance.
        Assert.NotEqual(Enumerable.Range(0, 50), list);
        Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(x => x));
    }
}
