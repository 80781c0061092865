/*
 * Dictionary subclasses whose indexers handle a missing key in different ways, plus helpers for
 * secondary sort keys. AutoDictionary builds a value from a factory, stores it and returns it.
 * DictionaryMapper returns the mapper's value without storing it, and CachedMapper stores the
 * mapper's result. The indexers are declared with new, so code that holds one of these as a plain
 * Dictionary gets the base indexer, which throws on a missing key. OrderedEnumerable<TElement>
 * chains comparisons and sorts a fresh copy of its source each time it is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TabTale {
    public class AutoDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TValue : new() {
        private Func<TKey, TValue> _factory;

        public AutoDictionary(Func<TKey,TValue> factory) {
            _factory = factory;
        }

        /// <summary>
        /// For value types, boxed default(TValue) is non-null, so the default is used; for
        /// reference types it is null, so new TValue() is built, such as an empty List.
        /// </summary>
        public AutoDictionary() : this( (key) => (object)default(TValue) != null ? default(TValue) : new TValue()) {}

        new public TValue this [TKey key] {
            get {
                TValue value;

                if (TryGetValue(key, out value))  {
                    return value;
                }

                // The factory runs only for a missing key, and its result is stored, so later
                // reads return the same instance.
                value = _factory(key);
                base[key] = value;

                return value;
            }

            set {
                base[key] = value;
            }

        }
    }

    public class DictionaryMapper<TKey, TValue> : Dictionary<TKey, TValue> {
        /// <summary>
        /// With no mapper, a miss returns default(TValue), such as 0 for int or null for classes.
        /// </summary>
        private Func<TKey, TValue> _mapper = (k)=>default(TValue);

        public DictionaryMapper(Func<TKey, TValue> mapper = null) {
            if(mapper!=null)
                _mapper = mapper;
        }

        new public TValue this[TKey key] {
            get {
                TValue value;
                // The result is not stored, so the mapper runs again on every miss and ContainsKey
                // stays false.
                if (!TryGetValue(key, out value))
                    return _mapper(key);

                return value;
            }

            set {
                base[key] = value;
            }

        }
    }

    public class CachedMapper<TKey, TValue> : Dictionary<TKey, TValue> {
        private Func<TKey, TValue> _mapper = (k) => default(TValue);

        public CachedMapper(Func<TKey, TValue> mapper = null) {
            if (mapper != null)
                _mapper = mapper;
        }

        new public TValue this[TKey key] {
            get {
                TValue value;
                if (!TryGetValue(key, out value)) {
                    TValue c = _mapper(key);
                    // Once cached, later reads return this value even if the mapper would now
                    // return something else.
                    base[key] = c;
                    return c;
                }

                return value;
            }

            set {
                base[key] = value;
            }

        }
    }

    /// <summary>
    /// Reading index[k] for a new key creates and stores an empty list, so index[k].Add(v) needs no
    /// prior check.
    /// </summary>
    public class Index<TKey, TValue> : AutoDictionary<TKey, List<TValue>> {
        
    }

    public static class OrderedEnumerable
    {
        public static IOrderedEnumerable<TElement> ThenBy<TElement, TKey>(
            this IOrderedEnumerable<TElement> source,
            Func<TElement, TKey> keySelector)
        {
            return source.CreateOrderedEnumerable(keySelector, Comparer<TKey>.Default, false);
        }

        public static IOrderedEnumerable<TElement> ThenByDescending<TElement, TKey>(
            this IOrderedEnumerable<TElement> source,
            Func<TElement, TKey> keySelector)
        {
            return source.CreateOrderedEnumerable(keySelector, Comparer<TKey>.Default, true);
        }
    }

    class OrderedEnumerable<TElement> : IOrderedEnumerable<TElement>
    {
        readonly IEnumerable<TElement> _source;
        readonly Comparison<TElement> _comparison;

        internal OrderedEnumerable(IEnumerable<TElement> source, Comparison<TElement> comparison)
        {
            _source = source;
            _comparison = comparison;
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            // The copy is made on each enumeration, so changes to the source show up and the sort
            // is repeated. List.Sort is not stable, so elements tied on every key may come out in
            // any order.
            List<TElement> sortedList = _source.ToList();
            sortedList.Sort(_comparison);
            foreach (TElement element in sortedList)
                yield return element;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey>(Func<TElement, TKey> keySelector,
                                                                          IComparer<TKey> keyComparer,
            bool descending)
        {
            Comparison<TElement> extraComparison;
            if (descending)
            {
                // Swapping the arguments reverses the order for this key only.
                extraComparison = (e1, e2) => keyComparer.Compare(keySelector(e2), keySelector(e1));
            }
            else
            {
                extraComparison = (e1, e2) => keyComparer.Compare(keySelector(e1), keySelector(e2));
            }
            Comparison<TElement> newComparison =
                (e1, e2) => {
                    // Earlier keys decide first, and the new key breaks only their ties; for last
                    // name then first name, "Lee, Ann" comes before "Lee, Bo".
                    int ret = _comparison(e1, e2);
                    if (ret != 0)
                        return ret;
                    return extraComparison(e1, e2);
                };
            // Returns a new instance over the same source and leaves this one's ordering
            // unchanged.
            return new OrderedEnumerable<TElement>(_source, newComparison);
        }
    }
}
