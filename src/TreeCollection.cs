/*
 * Stores a tree of nodes, each holding a Key, a Value of type T, Meta text and a child list Data,
 * addressed by paths such as "a.b.c". Every path method splits off the first segment with
 * SplitKey, finds the matching child and recurses with the remainder, so each level handles one
 * segment. Sibling keys may repeat: intermediate segments follow only the first match, while the
 * last segment may act on all matches. Path-taking Add overloads create missing intermediate nodes
 * and pass Separator down. XmlSerializer writes Key, Value, Meta and Data, and skips Separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace TriggerAction.CommonHelpers
{
    /// <summary>
    /// 階層構造クラス (目的: XMLをスキーマに従って構造化。
    ///                       テーブル構造化。
    ///                       ツリー構造化。 etc...)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TreeCollection<T>
    {
        /// <summary>
        /// Backs Separator; since Separator is not serialized, a tree read back from XML uses this
        /// default '.' at every node.
        /// </summary>
        private char m_separator = '.';
        
        // default constructor        
        // do not use "Value = default(T)" in this constructor without parameter.
        // A PropertyGrid that includes this class as a member will throw a null source exception.
        public TreeCollection()
        {
            // Data starts as an empty list so lookups and Add work at once; Key and Value stay at
            // their defaults.
            Data = new List<TreeCollection<T>>();
        }

        public TreeCollection(string key, T value) : this()
        {
            // The key is stored as given, not split, so a key containing Separator becomes one
            // literal node key that path lookups never match.
            Key = key;
            Value = value;
        }

        public TreeCollection(string key, char separator = '.') : this()
        {
            // Separator must be set before SplitKey runs, because SplitKey splits on it.
            Separator = separator;

            // For "a.b.c" this node gets Key "a" and a child built from "b.c", giving the chain a
            // > b > c with default Values; a null key leaves Key null.
            string[] keys = SplitKey(key);
            if (keys.Length == 1)
            {
                Key = key;
            }
            else
            {
                Key = keys[0];
                Data.Add(new TreeCollection<T>(keys[1], separator));
            }
        }
        
        
        // copy constructor
        public TreeCollection(TreeCollection<T> src)
        {
            // Unlike the other constructors this one skips this(), so Data stays null when src or
            // src.Data is null.
            if (src != null)
            {
                Key = src.Key;
                // Value is assigned, so for a reference-type T both trees share the same Value
                // objects; only the node structure is duplicated.
                Value = src.Value;
                Separator = src.Separator;
                if (src.Data != null)
                {
                    Data = new List<TreeCollection<T>>();
                    // Each child is copied through this constructor in turn, giving a copy of the
                    // whole subtree.
                    src.Data.ForEach(x => Data.Add(new TreeCollection<T>(x)));
                }
            }
        }

        public TreeCollection<T> Clone()
        {
            return new TreeCollection<T>(this);
        }


        // This "key" remains to know
        // which data of map XML corresponends to
        // (fields of map XML)
        public string Key
        {
            get;
            set;
        }

        // T is value's type
        public T Value
        {
            get;
            set;
        }

        public string Meta
        {
            get;
            set;
        }

        // Add ".Data" to reference the data to the variable named data structure
        // Upper model ("<root>". In Root case, the name may be different. (ex. TestMap in JUnit Method))
        //
        // With this include, the data structure is as following.
        //
        // <root>  (map name)
        //   <data>    (.Data)
        //     <array1 value="Value1" />
        //     <array2 value="Value2" />       
        //   </data>
        //
        // Without this, the data structure is as following.
        //
        // <root>  (map name)
        //     <array1 value="Value1" />
        //     <array2 value="Value2" />
        [XmlElement()]
        public List<TreeCollection<T>> Data
        {
            // Can be null, for example after copying a source whose Data was null, so many methods
            // test it before use.
            get;
            set;
        }

        /// <summary>
        /// キーをつなげた時の区切り文字。デフォルトは"."
        /// 変更の必要性が発生したら、変更する。
        /// </summary>
        [XmlIgnore] // default value: '.'
        public char Separator
        {
            get { return m_separator; }
            set { m_separator = value; }
        }

        /// <summary>
        /// 対象キーをSeparatorで分離して配列に格納。
        /// </summary>
        /// <param name="input">キー名</param>
        /// <returns>SeparatorでSplitされた配列</returns>
        private string[] SplitKey(string input)
        {
            // A null key yields one null segment, which matches only children whose Key is null.
            // The count of 2 splits at the first separator only: "a.b.c" gives ["a", "b.c"], "a"
            // gives ["a"], "a." gives ["a", ""].
            if (input == null) { return new string[1]; }
            return input.Split(new char[] { Separator }, 2);
        }

        /// <summary>
        /// キーに該当する値を持つ構造を配列で返す
        /// </summary>
        /// <param name="key">keyに対応する値</param>
        /// <returns>keyに対応する値を持つ構造(リスト)。Findに失敗した場合、nullを返す。</returns>
        private List<TreeCollection<T>> Find(string key)
        {
            string[] keys = SplitKey(key);
            if (keys.Length == 1)
            {
                if (Data != null)
                {
                    // Returns every direct child whose Key equals the segment by ordinal ==, as a
                    // new list that is empty when nothing matches; null means Data is null.
                    return Data.Where(x => x.Key == key).ToList();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // Intermediate segments follow only the first matching child, so for "a.b" any
                // later "a" siblings are never searched; a missing segment returns null.
                var first = FindFirst(keys[0]);
                if (first != null)
                {
                    return first.Find(keys[1]);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// キーに該当する値を持つ構造を配列で返す
        /// </summary>
        /// <param name="key">keyに対応する値</param>
        /// <returns>keyに対応する値を持つ構造(リスト)。Findに失敗した場合、nullを返す。</returns>
        private TreeCollection<T> FindFirst(string key)
        {
            // Same path walk as Find, but each level stops at the first match in list order; null
            // when a segment is missing or Data is null.
            string[] keys = SplitKey(key);
            if (keys.Length == 1)
            {
                if (Data != null)
                {
                    return Data.Where(x => x.Key == key).FirstOrDefault();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                TreeCollection<T> first = FindFirst(keys[0]);
                if (first != null)
                {
                    return first.FindFirst(keys[1]);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// keyで指定した場所に、新規に引数で指定した値valueを追加する。
        /// その下に、同じキーを持つ要素が1つだけ存在しいた場合は上書きする。(pairs実装する場合は検索方法を修正する)
        /// 2つ以上存在した場合は、目的とする場所がはっきりしないため、例外をスローする。(どちらに上書きしようかわからないから)
        /// 
        /// キーの階層構造の間のノードが存在しない場合新規に作成して
        /// 階層構造を自動生成する。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, T value)
        {
            string[] keys = SplitKey(key);
            if (keys.Length == 1)
            {
                if (Data == null)
                {
                    Data = new List<TreeCollection<T>>();
                }

                // A new child is appended on every call, even when a child with this key exists,
                // so repeated calls create same-key siblings; the child inherits this node's
                // Separator.
                Data.Add(new TreeCollection<T>(key, value) { Separator = Separator });
            }
            else
            {
                // Example: Add("a.b", 1) on an empty root finds no "a", appends node "a", then
                // calls Add("b", 1) on it, which appends child "b" with Value 1.
                TreeCollection<T> first = FindFirst(keys[0]);
                if (first == null)
                {
                    first = new TreeCollection<T>(keys[0], Separator);
                    Data.Add(first);
                }
                first.Add(keys[1], value);
            }            
        }

        /// <summary>
        /// keyで指定したノードもしくはノードツリー､階層構造の間のノードを新規に作成して､
        /// かつ最終的に作成したノードに キー：値 のKeyValuePairを格納します｡
        /// ただしそのノードにはデータ(Data)が含まれることは無い為､再びAddで値を追加することはできません｡
        /// Addで値を追加できるようにするにはデータ追加前に指定したKeyに対して任意のキーを付加して下さい｡
        /// 例 : Add("dic.[dicKey]", new KeyValuePair("key", "value")); ⇒ data["dic[dicKey]"]["key"]="value"
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pair"></param>
        public void Add(string path, KeyValuePair<string, T> pair)
        {
            string[] paths = SplitKey(path);
            if (paths.Length == 1)
            {
                if (Data == null)
                {
                    Data = new List<TreeCollection<T>>();
                }

                // The last segment always gets a new node, even if a same-key node exists; the
                // pair is then stored through the indexer, so a pair key containing Separator
                // builds further nested nodes under it.
                var treeCollection = new TreeCollection<T>(paths[0], Separator);
                Data.Add(treeCollection);
                treeCollection[pair.Key] = pair.Value;
            }
            else
            {
                TreeCollection<T> first = FindFirst(paths[0]);
                if (first == null)
                {
                    first = new TreeCollection<T>(paths[0], Separator);
                    Data.Add(first);
                }
                first.Add(paths[1], pair);
            }
        }

        /// <summary>
        /// 既にある木構造に格納します。
        /// </summary>
        /// <param name="data"></param>
        public void Add(TreeCollection<T> data)
        {
            if (Data == null)
            {
                Data = new List<TreeCollection<T>>();
            }
            // Attaches the given node itself, not a copy, so later changes to it show in this
            // tree; its Key and Separator are kept as they are.
            Data.Add(data);
        }

        public void Add(IEnumerable<TreeCollection<T>> data)
        {
            if (Data == null)
            {
                Data = new List<TreeCollection<T>>();
            }
            // AddRange throws ArgumentNullException for a null sequence, unlike the params
            // overloads, which return on null.
            Data.AddRange(data);
        }

        /// <summary>
        /// keyで指定したノードもしくはノードツリー､階層構造の間のノードを新規に作成して､
        /// かつ最終的に作成したノードに いくつでも指定したキー ：値 のKeyValuePairを格納します｡
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pairs"></param>
        public void Add(string path, params KeyValuePair<string, T>[] pairs)
        {
            // A null array adds nothing, not even the path nodes.
            if (pairs == null) return;
            string[] paths = SplitKey(path);
            if (paths.Length == 1)
            {
                if (Data == null)
                {
                    Data = new List<TreeCollection<T>>();
                }

                var treeCollection = new TreeCollection<T>(paths[0], Separator);
                Data.Add(treeCollection);
                // Pairs go through the indexer in order, so a repeated pair key overwrites:
                // ("k",1) then ("k",2) leave one child "k" with Value 2.
                Array.ForEach(pairs, x => treeCollection[x.Key] = x.Value);
            }
            else
            {
                TreeCollection<T> first = FindFirst(paths[0]);
                if (first == null)
                {
                    first = new TreeCollection<T>(paths[0], Separator);
                    Data.Add(first);
                }
                first.Add(paths[1], pairs);
            }
        }

        /// <summary>
        /// keyで指定したノードもしくはノードツリー､階層構造の間のノードを新規に作成して､
        /// かつ最終的に作成したノードに いくつでも指定したキーのみ を持つKey-Valueペアが格納されます｡
        /// ただしValueの値はすべてデフォルト値(null)が格納されます。
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pairs"></param>
        public void Add(string path, params string[] keys)
        {
            // Same null rule as the pairs overload.
            if (keys == null) return;
            string[] paths = SplitKey(path);
            if (paths.Length == 1)
            {
                if (Data == null)
                {
                    Data = new List<TreeCollection<T>>();
                }
                
                // Unlike the other path overloads, the last segment reuses the first existing
                // node, so repeated calls add keys to one node instead of creating siblings.
                TreeCollection<T> treeCollection = FindFirst(paths[0]);
                if (treeCollection == null)
                {
                    treeCollection = new TreeCollection<T>(paths[0], Separator);
                    Data.Add(treeCollection);
                }
                // Each key is set to default(T) through the indexer: an existing child's Value is
                // reset, a missing child is created.
                Array.ForEach(keys, x => treeCollection[x] = default(T));
            }
            else
            {
                TreeCollection<T> first = FindFirst(paths[0]);
                if (first == null)
                {
                    first = new TreeCollection<T>(paths[0], Separator);
                    Data.Add(first);
                }
                first.Add(paths[1], keys);
            }
        }

        public void Add(string path, params TreeCollection<T>[] data)
        {
            if (data == null) return;
            string[] paths = SplitKey(path);
            if (paths.Length == 1)
            {
                if (Data == null)
                {
                    Data = new List<TreeCollection<T>>();
                }

                TreeCollection<T> newBase = new TreeCollection<T>(paths[0], Separator);
                Data.Add(newBase);
                // The last segment always gets a fresh node, and only each given node's Key and
                // Value are copied in; their own children are not carried over, and a repeated Key
                // overwrites the earlier Value.
                Array.ForEach(data, x => newBase[x.Key] = x.Value);
            }
            else
            {
                TreeCollection<T> first = FindFirst(paths[0]);
                if (first == null)
                {
                    first = new TreeCollection<T>(paths[0], Separator);
                    Data.Add(first);
                }
                first.Add(paths[1], data);
            }
        }

        /// <summary>
        /// keyで指定したノードもしくはノードツリー､階層構造の間のノードを新規に作成して､
        /// かつ最終的に作成したノードを返します｡(ノードは空(null)の状態です｡)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public TreeCollection<T> Add(string path)
        {
            string[] paths = SplitKey(path);
            if (paths.Length == 1)
            {
                if (Data == null)
                {
                    Data = new List<TreeCollection<T>>();
                }
                // A fresh empty node is appended for the last segment on every call, reusing only
                // existing intermediate nodes, and that new node is returned for the caller to
                // fill.
                TreeCollection<T> newBase = new TreeCollection<T>(paths[0], Separator);
                Data.Add(newBase);
                return newBase;
            }
            else
            {
                TreeCollection<T> first = FindFirst(paths[0]);
                if (first == null)
                {
                    first = new TreeCollection<T>(paths[0], Separator);
                    Data.Add(first);
                }
                return first.Add(paths[1]);
            }
        }

        /// <summary>
        /// keyで指定したノードを削除する。
        /// key部分だけ消したくても、PropertyGridに反映させるのが難しいので、
        /// key部分だけ消したい時はDeleteKeyを使う
        /// </summary>
        /// <param name="key"></param>
        public void Delete(string key)
        {
            string[] keys = SplitKey(key);
            // keys[0] is a single segment, so Find returns all direct children with that key.
            List<TreeCollection<T>> targets = Find(keys[0]);
            if (targets != null && targets.Count > 0)
            {
                if (keys.Length == 1)
                {
                    // targets is a separate list from Data, so removing from Data inside this
                    // ForEach does not disturb the loop.
                    targets.ForEach(x => Data.Remove(x));
                }
                else
                {
                    // Unlike Find, deletion descends into every matching child: with two "a"
                    // siblings each holding "b", Delete("a.b") removes "b" from both.
                    targets.ForEach(x => x.Delete(keys[1]));
                }
            }
        }

        /// <summary>
        /// keysで指定したノード全てを削除。
        /// </summary>
        /// <param name="keys"></param>
        public void Delete(IEnumerable<string> keys)
        {
            if (keys != null)
            {
                // Each path is resolved against the tree left by the earlier deletions; a null
                // sequence is ignored.
                foreach (string key in keys)
                {
                    Delete(key);
                }
            }
        }

        public void Delete(int index)
        {
            // A null Data or an out-of-range index is ignored without an exception.
            if (Data == null || index < 0 || Data.Count <= index) return;
            Data.RemoveAt(index);
        }

        /// <summary>
        /// PropertyGrid用。
        /// keyで指定したノードを削除し、Valueの値がvalueと同じノードも削除する。
        /// パッケージ構造の場合は同名のノードが複数できるため削除するノードを絞り込むためIComparableを判定して比較を行う。
        /// 一致しても判定できない場合は型判定した上で比較を行う。
        /// </summary>
        /// <param name="key"></param>
        public void Delete(string key, T value)
        {
            string[] keys = SplitKey(key);
            List<TreeCollection<T>> targets = Find(keys[0]);
            if (targets != null && targets.Count > 0)
            {
                if (keys.Length == 1)
                {
                    targets.ForEach(x =>
                    {
                        // A Value implementing IComparable matches when CompareTo returns 0; other
                        // Values, null included, go to object.Equals, so a null Value matches a
                        // null value.
                        if (x.Value is IComparable)
                        {
                            if (((IComparable)x.Value).CompareTo(value) == 0)
                            {
                                Data.Remove(x);
                            }
                        }
                        else if (Equals(x.Value, value))
                        {
                            Data.Remove(x);
                        }
                    });
                }
                else
                {
                    // Only the first matching child is descended into, unlike Delete(string),
                    // which descends into all of them.
                    targets[0].Delete(keys[1], value);
                }
            }
        }

        /// <summary>
        /// 引数の構造体（id[index]）を再帰的に削除
        /// </summary>
        /// <param name="treeCol"></param>
        public void Delete(TreeCollection<T> tree)
        {
            if (Data == null) { return; }
            // List.Remove matches by Equals, which this class leaves as reference equality, so
            // only this exact instance is removed, only its first occurrence among direct
            // children; deeper levels are not searched.
            Data.Remove(tree);
        }


        //value部分のみを削除するメソッドは作らない方針。
        //Why?
        //根拠：入力の統一性。PropertyGridのDeleteButtonと逆のことはできるだけしない方針
        //
        //Value値のみ削除したい時は、
        //Value = default(T)を使用してください。
        //

        /// <summary>
        /// keyで指定したノードの値を取得もしくは
        /// 指定した値を置換もしくは新規に生成してその値を格納する
        /// 
        /// keyで指定したノードが無ければ新規に作成する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [XmlIgnore]
        public T this[string key]
        {
            get
            {
                string[] keys = SplitKey(key);
                // Follows the first matching child at each level and returns default(T) when any
                // segment is missing, so a missing node and a stored default read the same.
                var first = FindFirst(keys[0]);
                if (first != null)
                {
                    if (keys.Length == 1)
                    {
                        return first.Value;
                    }
                    else
                    {
                        return first[keys[1]];
                    }
                }
                else
                {
                    return default(T);
                }
            }
            set
            {
                string[] keys = SplitKey(key);
                var first = FindFirst(keys[0]);
                // Only the first match is written; same-key siblings keep their Values.
                if (first != null)
                {
                    if (keys.Length == 1)
                    {
                        first.Value = value;
                    }
                    else
                    {
                        first[keys[1]] = value;
                    }
                }
                else
                {
                    // Add receives the whole remaining key, creating every missing level below;
                    // setting "a.b" with no "a" creates "a" and then "b" under it.
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// keyで指定したノードの値のリスト(Value)を実態参照で返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<T> GetCollection(string key)
        {
            string[] keys = SplitKey(key);
            List<TreeCollection<T>> targets = Find(keys[0]);
            if (targets != null && targets.Count > 0)
            {
                if (keys.Length == 1)
                {
                    // Returns the Values of all matching children at the last level in a new list;
                    // reference-type Values are the stored objects themselves.
                    return targets.Select(x => x.Value).ToList();
                }
                else
                {
                    // Deeper paths use only the first match, as FindFirst does; null means no
                    // match at some level or a null Data.
                    return targets[0].GetCollection(keys[1]);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// keyで指定したノードの値のリスト(Value)を新規で返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<T> GetValueCollection(string key)
        {
            // Gives the same result as GetCollection, a list built anew on each call.
            return GetCollection(key);
        }

        /// <summary>
        /// keyで指定した（このノードの真下にある）サブキーの一覧を返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<string> GetKeyCollection(string key)
        {
            string[] keys = SplitKey(key);
            List<TreeCollection<T>> targets = Find(keys[0]);
            if (targets != null && targets.Count > 0)
            {
                if (keys.Length == 1)
                {
                    // Returns the subkeys under every matching child, so duplicates add theirs in turn.
                    return targets.SelectMany(x => x.SubKeys).ToList();
                }
                else
                {
                    // Deeper paths follow only the first match; null when nothing matches.
                    return targets[0].GetKeyCollection(keys[1]);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// このノードの真下にある（=直下のサブノード）サブキーの一覧
        /// </summary>
        [XmlIgnore]
        public List<string> SubKeys
        {
            // Enumerable.Select throws ArgumentNullException when Data is null; keys keep list
            // order and can repeat.
            get { return Data.Select(x => x.Key).ToList(); }
        }

        /// <summary>
        /// 自ノードと配下のノードをすべて消去する
        /// </summary>
        public void Clear()
        {
            // Key becomes null too, so a parent's key lookups no longer find this node unless they
            // search for a null key; the child list is emptied but kept.
            Key = null;
            Value = default(T);
            if (Data != null)
            {
                Data.Clear();
            }
        }

        /// <summary>
        /// ノードの値（Value）をクリアする
        /// </summary>
        public void ClearValue()
        {
            // Besides resetting Value, this also removes every child; only Key is kept.
            Value = default(T);
            if (Data != null)
            {
                Data.Clear();
            }
        }

        /// <summary>
        /// 自ノードの真下にある（直下のサブノード）サブキーの個数を返す
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            if (Data != null)
            {
                return Data.Count;
            }
            return 0;
        }

        /// <summary>
        /// 指定したノードの真下にある（直下のサブノード）サブキーの個数を返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int Count(string key)
        {
            string[] keys = SplitKey(key);
            var targets = Find(keys[0]);
            if (targets != null && targets.Count > 0)
            {
                if (keys.Length == 1)
                {
                    // At the last segment this is the number of same-key siblings, not the
                    // children under them: with two "a" children, Count("a") returns 2.
                    return targets.Count;
                }
                else
                {
                    return targets[0].Count(keys[1]);
                }
            }
            // Missing paths and a null Data give 0.
            return 0;
        }

        /// <summary>
        /// Orders children by Key at every depth, this level first. List.Sort is not stable, so
        /// siblings with equal keys may change their relative order.
        /// </summary>
        public void SortAll()
        {
            // Keys are compared with string.CompareTo, which is culture-sensitive; a null Key can
            // throw NullReferenceException, and a null Data throws as well.
            this.Data.Sort((a, b) => a.Key.CompareTo(b.Key));
            // Each child sorts its own children after this level is ordered; keys are never
            // compared across levels.
            foreach (TreeCollection<T> tree in Data)
            {
                tree.SortAll();
            }
        }

        /// <summary>
        /// keyで指定したノードが存在するかどうか確認する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Exists(string key)
        {
            // True when at least one node sits at the path, reached through the first match at
            // each intermediate level.
            return Count(key) > 0;
        }

        /// <summary>
        /// keyで指定したノード以下のツリー構造全体を配列で返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<TreeCollection<T>> Get(string key)
        {
            // Returns null when Data is null or an intermediate segment is missing, but an empty
            // list when only the last segment has no match.
            return Find(key);
        }

        /// <summary>
        /// keyで指定したノードの中から一つだけ返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TreeCollection<T> GetFirst(string key)
        {
            // Returns null when any segment is missing.
            return FindFirst(key);
        }

        /// <summary>
        /// キー名が存在しなかったら作成してから実態参照を返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TreeCollection<T> GetFirstOrCreate(string key)
        {
            // Exists and Add(key) follow the same first-match path, so a missing path gets one new
            // node for its last segment and FindFirst then returns it; an existing path returns
            // its first match unchanged.
            if (!Exists(key))
            {
                Add(key);
            }
            return FindFirst(key);
        }

        /// <summary>
        /// 子ノードが存在するか
        /// </summary>
        public bool HasChild
        {
            get
            {
                return (Data != null && Data.Count > 0);
            }
        }

        /// <summary>
        /// 指定したTreeCollectionと同等の階層構造を持つかを判定する
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Contains(TreeCollection<T> obj)
        {
            if (null == obj)
            {
                return false;
            }

            // Only direct children whose Key equals obj.Key are considered; obj's own Value is
            // never compared.
            if (0 <= SubKeys.IndexOf(obj.Key))
            {
                // Get returns every same-key child, so obj matches if any one of them passes.
                var candidates = Get(obj.Key);
                var found = false;

                if (null != candidates)
                {
                    foreach (var item in candidates)
                    {
                        var subkeys = item.SubKeys;
                        var allEqual = true;

                        // The loop runs over the candidate's subkeys, so subkeys only obj has are
                        // ignored, and a candidate with no children always matches.
                        foreach (var subkey in subkeys)
                        {
                            // Subkeys whose Value in obj is null are skipped; for a value-type T
                            // the boxed value is never null, so each subkey is compared, a missing
                            // one as default(T). Example with T string: candidate "p" with x="1",
                            // y="2" and obj "p" with only x="1" match.
                            if (null != obj[subkey])
                            {
                                // A null value in item for a subkey obj sets counts as unequal.
                                if (!Equals(item[subkey], obj[subkey]))
                                {
                                    allEqual = false;
                                    break;
                                }
                            }
                        }

                        if (allEqual)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                return found;
            }

            return false;
        }
    }
}
