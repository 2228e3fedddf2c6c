namespace PrinoZa.Client.Support
{
    public static class ListExtensions
    {
        /// <summary>
        /// The index of the first item that matches, or -1; for lists without List's own FindIndex.
        /// </summary>
        public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                    return i;
            }
            return -1;
        }
    }
}
