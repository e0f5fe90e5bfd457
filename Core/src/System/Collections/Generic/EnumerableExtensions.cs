#if SILVERLIGHT

namespace System.Collections.Generic
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<Tuple<T, T>> Pairwise<T>(this IEnumerable<T> source)
        {
            if (source == null) throw new ArgumentNullException("source");

            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    yield break;
                }

                var lastElement = enumerator.Current;
                while (enumerator.MoveNext())
                {
                    yield return Tuple.Create(lastElement, enumerator.Current);
                    lastElement = enumerator.Current;
                }
            }
        }

        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            using (var enumerator = source.GetEnumerator())
            {
                var index = 0;

                while (enumerator.MoveNext())
                {
                    if (predicate(enumerator.Current))
                        return index;

                    index++;
                }

                return -1;
            }
        }
    }
}
#endif
