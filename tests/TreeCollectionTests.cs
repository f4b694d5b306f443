/*
 * Exercises TreeCollection<T>, where each node has a Key, a Value and ordered children, and a path
 * such as "a.b.c" is split on Separator to find or create nodes level by level. Sibling keys may
 * repeat, so queries on a path can see several nodes; the tests cover adding, indexing, querying,
 * deleting, cloning, sorting and XML serialization.
 */
using System.Collections.Generic;
using Xunit;

namespace TriggerAction.CommonHelpers.Tests
{
    /// <summary>
    /// TreeCollection の構築・検索・削除・複製
    /// </summary>
    public class TreeCollectionTests
    {
        /// <summary>
        /// Add reuses the existing "a" but appends a new leaf each time, so "a" ends up with
        /// children x, x, y and the root with a and b.
        /// </summary>
        private static TreeCollection<string> Sample()
        {
            var tree = new TreeCollection<string>("root", "r");
            tree.Add("a.x", "1");
            tree.Add("a.x", "2");
            tree.Add("a.y", "3");
            tree.Add("b", "4");
            return tree;
        }

        [Fact]
        public void AddAndIndexerBuildNodesByDottedKeys()
        {
            var tree = new TreeCollection<string>();

            tree.Add("a.b.c", "1");
            tree["a.b.d"] = "2";
            // Unlike Add, the indexer setter overwrites an existing node, so "1" becomes "3" and
            // no sibling is added.
            tree["a.b.c"] = "3";
            TreeCollection<string> e = tree.GetFirstOrCreate("a.e");
            e.Value = "5";

            Assert.Equal("3", tree["a.b.c"]);
            Assert.Equal("2", tree["a.b.d"]);
            Assert.Equal("5", tree["a.e"]);
            Assert.Same(e, tree.GetFirstOrCreate("a.e"));
            // Reading a missing path through the indexer returns null rather than throwing.
            Assert.Null(tree["a.none"]);
            Assert.Equal(new[] { "b", "e" }, tree.GetFirst("a").SubKeys);

            var slashed = new TreeCollection<string> { Separator = '/' };
            slashed.Add("p/q.r", "6");
            // The separator only controls splitting, so with '/' the text "q.r" stays one key.
            Assert.Equal("6", slashed.GetFirst("p").GetFirst("q.r").Value);
        }

        [Fact]
        public void AddOverloadsForPairsKeysAndNodes()
        {
            var tree = new TreeCollection<string>();

            tree.Add("s.one", new KeyValuePair<string, string>("k", "v"));
            tree.Add("s.many", new KeyValuePair<string, string>("k1", "v1"), new KeyValuePair<string, string>("k2", "v2"));
            tree.Add("s.keys", "k1", "k2");
            // A second Add on "s.keys" appends to the same node, giving k1, k2, k3 in order.
            tree.Add("s.keys", new[] { "k3" });
            tree.Add("s.copy", new TreeCollection<string>("n1", "x"), new TreeCollection<string>("n2", "y"));
            TreeCollection<string> empty = tree.Add("s.empty");
            tree.GetFirst("s").Add(new TreeCollection<string>("node", "z"));
            tree.GetFirst("s").Add(new[] { new TreeCollection<string>("n3", "w"), new TreeCollection<string>("n4", "u") });

            Assert.Equal("v", tree["s.one.k"]);
            Assert.Equal("v2", tree["s.many.k2"]);
            Assert.Equal(new[] { "k1", "k2", "k3" }, tree.GetFirst("s.keys").SubKeys);
            Assert.Equal("y", tree["s.copy.n2"]);
            Assert.Same(empty, tree.GetFirst("s.empty"));
            // Children keep insertion order, including nodes added directly on "s".
            Assert.Equal(new[] { "one", "many", "keys", "copy", "empty", "node", "n3", "n4" }, tree.GetFirst("s").SubKeys);
        }

        [Fact]
        public void QueriesSeeEveryDuplicateOfTheLastSegment()
        {
            var tree = Sample();

            // Get returns every node matching the last segment, while GetFirst and the indexer
            // take only the first.
            Assert.Equal(2, tree.Get("a.x").Count);
            Assert.Equal("1", tree.GetFirst("a.x").Value);
            Assert.Equal("1", tree["a.x"]);
            Assert.Equal(new[] { "1", "2" }, tree.GetCollection("a.x"));
            Assert.Equal(new[] { "1", "2" }, tree.GetValueCollection("a.x"));
            Assert.Equal(new[] { "x", "x", "y" }, tree.GetKeyCollection("a"));
            // A path with no match gives null, not an empty collection.
            Assert.Null(tree.GetCollection("a.none"));
            Assert.Equal(new[] { "a", "b" }, tree.SubKeys);
            // Count() without a path counts only the root's direct children, a and b.
            Assert.Equal(2, tree.Count());
            Assert.Equal(2, tree.Count("a.x"));
            Assert.Equal(0, tree.Count("a.z"));
            Assert.True(tree.Exists("a.y"));
            Assert.False(tree.Exists("c"));
            Assert.True(tree.HasChild);
            Assert.False(tree.GetFirst("b").HasChild);
        }

        [Fact]
        public void ContainsComparesTheValuesOfMatchingChildren()
        {
            var tree = Sample();
            var same = new TreeCollection<string>("a", null);
            same.Add("y", "3");
            var other = new TreeCollection<string>("a", null);
            other.Add("y", "9");

            // Contains is true when a child with the same key holds children with matching values;
            // a different value, an unknown key or null gives false.
            Assert.True(tree.Contains(same));
            Assert.False(tree.Contains(other));
            Assert.False(tree.Contains(new TreeCollection<string>("c", null)));
            Assert.False(tree.Contains(null));
            tree.Add("c.k");
            var keyed = new TreeCollection<string>("c", null);
            keyed.Add("k", "v");
            // "c.k" was added without a value, so a node whose "k" holds "v" does not match even
            // though the keys line up.
            Assert.False(tree.Contains(keyed));
        }

        [Fact]
        public void DeleteOverloadsRemoveTheChosenNodes()
        {
            var tree = Sample();
            tree.Add("c", "5");
            tree.Add("d", "6");

            // Deleting with a value removes only the matching duplicate; without a value every
            // node at the path goes.
            tree.Delete("a.x", "2");
            Assert.Equal(new[] { "1" }, tree.GetCollection("a.x"));
            tree.Add("a.x", "2");
            tree.Delete("a.x");
            Assert.False(tree.Exists("a.x"));
            Assert.True(tree.Exists("a.y"));
            tree.Delete(new[] { "b", "c" });
            Assert.Equal(new[] { "a", "d" }, tree.SubKeys);
            // Index 1 removes "d", the second remaining child; index 5 is past the end and changes
            // nothing.
            tree.Delete(1);
            tree.Delete(5);
            Assert.Equal(new[] { "a" }, tree.SubKeys);
            tree.Delete(tree.GetFirst("a"));
            Assert.False(tree.HasChild);

            var valued = Sample();
            // ClearValue keeps the Key but drops the Value and all children, whereas Clear also
            // resets the Key to null.
            valued.ClearValue();
            Assert.Equal("root", valued.Key);
            Assert.Null(valued.Value);
            Assert.Equal(0, valued.Count());
            var cleared = Sample();
            cleared.Clear();
            Assert.Null(cleared.Key);
            Assert.Equal(0, cleared.Count());
        }

        [Fact]
        public void CloneSortAndXmlSerialization()
        {
            var tree = new TreeCollection<string>("root", "r");
            tree.Add("b.z", "1");
            tree.Add("b.a", "2");
            tree.Add("a", "3");

            // Clone is deep: changing the clone's leaf leaves the source untouched, and equality
            // is judged by comparing XML serializations.
            var clone = tree.Clone();
            Assert.Equal(0, CommonUtils.CompareAfterXmlSerialized(tree, clone));
            clone["b.z"] = "changed";
            Assert.Equal("1", tree["b.z"]);
            Assert.NotEqual(0, CommonUtils.CompareAfterXmlSerialized(tree, clone));

            // SortAll orders children by key at every level, which the XML order of a before z
            // also shows.
            tree.SortAll();
            Assert.Equal(new[] { "a", "b" }, tree.SubKeys);
            Assert.Equal(new[] { "a", "z" }, tree.GetFirst("b").SubKeys);
            string xml = CommonUtils.SerializeXmlString(tree);
            Assert.Contains("<Key>root</Key>", xml);
            Assert.True(xml.IndexOf("<Key>a</Key>") < xml.IndexOf("<Key>z</Key>"));
        }
    }
}
