/*
 * Checks the Functional sequence helpers, the list extensions, list slices, the Events bus
 * together with EventListenersPack, and the Version and SceneId helpers, using fixed inputs and
 * hand-worked expected values. Only the Events test needs a TestWorld, because destroying the
 * listener holder takes effect on the next Player.Step.
 */
using System;
using System.Collections.Generic;
using Functional;
using UnityEngine;
using Xunit;

public class HelpersTests
{
    [Fact]
    public void FunctionalSequencesRangeTakeFoldScanAndZip()
    {
        // Range excludes its end, so 10 is never produced; RangeInclusive includes 3.
        Assert.Equal(new[] { 0, 3, 6, 9 }, F.Range(0, 10, 3).ToList());
        Assert.Equal(new[] { 1, 2, 3 }, F.RangeInclusive(1, 3).ToList());
        Assert.Empty(F.Range(0).ToList());
        Assert.Equal(new[] { 1, 2, 1, 2, 1 }, new[] { 1, 2 }.Cycle().Take(5).ToList());
        Assert.Equal(new[] { 7, 7, 7 }, F.Repeat(7).Take(3).ToList());
        Assert.Equal(new[] { 7, 7 }, F.Repeat(7, 2).ToList());
        Assert.Equal(6, F.RangeInclusive(1, 3).Fold((sum, x) => sum + x, 0));
        // Scan yields the seed first and then each running sum: 0, 1, 3, 6.
        Assert.Equal(new[] { 0, 1, 3, 6 }, F.RangeInclusive(1, 3).Scan((sum, x) => sum + x, 0).ToList());
        // Zip stops at the shorter sequence, so the third number is dropped.
        Assert.Equal(new[] { Tuple.Create(1, 'a'), Tuple.Create(2, 'b') }, new[] { 1, 2, 3 }.Zip(F.CharRange('a', 'b')).ToList());
    }

    [Fact]
    public void ListExtensionsKeepElementsAndOrder()
    {
        var shuffled = new List<int> { 1, 2, 3, 4, 5, 6 };
        // A seeded Shuffle is only checked to keep the same six elements.
        shuffled.Shuffle(new System.Random(3));
        shuffled.Sort();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, shuffled);

        var pairs = new List<(int key, string tag)> { (2, "a"), (1, "b"), (2, "c"), (1, "d") };
        // Equal keys keep their input order: b comes before d, and a before c.
        pairs.StableInsertionSort((x, y) => x.key.CompareTo(y.key));
        Assert.Equal(new[] { "b", "d", "a", "c" }, pairs.ConvertAll(p => p.tag));

        var sorted = new List<int> { 1, 3, 3, 5 };
        // The new 3 goes after the existing equal ones, at index 3.
        Assert.Equal(3, sorted.InsertSorted(3, (x, y) => x.CompareTo(y)));
        Assert.Equal(new[] { 1, 3, 3, 3, 5 }, sorted);

        // A null list counts as equal to an empty one.
        Assert.True(((IList<int>)null).SequenceEquals(new List<int>()));
        Assert.False(new List<int>().SequenceEquals(new List<int> { 1 }));
        Assert.True(new List<int> { 1, 2 }.SequenceEquals(new[] { 1, 2 }));

        var five = new List<int> { 10, 20, 30, 40, 50 };
        // WrapIndex maps each index modulo the count into 0 to 4: 5 becomes 0, -1 becomes 4, and
        // both -7 and -12 become 3.
        Assert.Equal(new[] { 0, 4, 3, 3 }, Array.ConvertAll(new[] { 5, -1, -7, -12 }, i => five.WrapIndex(i)));
    }

    [Fact]
    public void ListSliceWritesAndRemovesReachTheBackingList()
    {
        var list = new List<int> { 0, 1, 2, 3, 4, 5 };
        var slice = list.GetListSlice(2, 5);
        Assert.Equal(3, slice.Count);

        slice[0] = 20;
        // Slice index 0 is list index 2; removing slice index 1 removes the 3 from the list, and
        // the slice's end moves down by one.
        slice.RemoveAt(1);

        Assert.Equal(new[] { 0, 1, 20, 4, 5 }, list);
        Assert.Equal(new[] { 20, 4 }, slice.ToList());
        Assert.Equal(1, slice.IndexOf(4));

        var names = new List<string> { "a", null, "b" };
        var nameSlice = names.GetListSlice(0, 3);
        // IndexOf and Remove handle null elements, and indices are counted from the slice start.
        Assert.Equal(2, nameSlice.IndexOf("b"));
        Assert.True(nameSlice.Remove(null));
        Assert.Equal(new[] { "a", "b" }, names);
    }

    private class Ping
    {
    }

    private class DerivedPing : Ping
    {
    }

    [Fact]
    public void EventsReachExactTypeListenersUntilRemovedOrTheirObjectIsDestroyed()
    {
        using var world = new TestWorld();
        int pings = 0;
        Action<Ping> listener = e => pings++;
        Events.AddListener(listener);

        Events.Raise(new Ping());
        // Listeners fire only for the exact raised type, so DerivedPing does not reach an
        // Action<Ping>.
        Events.Raise(new DerivedPing());
        Assert.Equal(1, pings);

        Events.RemoveListener(listener);
        Events.Raise(new Ping());
        Assert.Equal(1, pings);

        var holder = new GameObject("Holder").AddComponent<EventListenersPack>();
        holder.AddListener<Ping>(e => pings++);
        Events.Raise(new Ping());
        Assert.Equal(2, pings);

        UnityEngine.Object.Destroy(holder.gameObject);
        // The destroy takes effect at this step, after which the pack's listener no longer fires.
        Player.Step();
        Events.Raise(new Ping());
        Assert.Equal(2, pings);
    }

    [Fact]
    public void VersionAndSceneNames()
    {
        Assert.Equal("v3.55.01", Version.AsString);
        // Each two-digit group of 100203 is printed with a dot between groups: 10.02.03.
        Assert.Equal("10.02.03", Version.GetVersionAsString(100203));
        foreach (SceneId id in Enum.GetValues(typeof(SceneId)))
            Assert.False(string.IsNullOrEmpty(id.ToSceneName()));
        Assert.Equal("Opening Logos", SceneId.OpeningLogos.ToSceneName());
    }
}
