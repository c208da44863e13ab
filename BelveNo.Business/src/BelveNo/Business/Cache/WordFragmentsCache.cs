using System.Collections.Generic;
using BelveNo.BusinessEntities;

namespace BelveNo.Business.Cache
{
    /// <summary>
    /// Fragments cache.
    /// </summary>
    public class WordFragmentsCache : IWordFragmentsCache
    {
        /// <summary>
        /// Keyed by the fragment text with the default (ordinal, case-sensitive) string comparer. A
        /// plain Dictionary is not thread-safe, so concurrent callers must synchronise outside this
        /// class.
        /// </summary>
        private Dictionary<string, WordFragment> _wordFragments = new Dictionary<string, WordFragment>();

        /// <summary>
        /// Create an instance of <see cref="WordFragmentsCache"/>.
        /// </summary>
        public WordFragmentsCache()
        {
        }

        /// <summary>
        /// Try to get a fragment from the cache.
        /// </summary>
        /// <param name="fragment">The fragment to find.</param>
        /// <param name="wordFragment">The cached version of the fragment, or null when not (yet) cached.</param>
        /// <returns>True if the fragment was cached, otherwise false.</returns>
        public bool TryGet(string fragment, out WordFragment wordFragment)
        {
            WordFragment cachedFragment;
            if (_wordFragments.TryGetValue(fragment, out cachedFragment))
            {
                // Hand back a new object so that changes the caller makes never reach the cached
                // entry.
                wordFragment = new WordFragment
                {
                    WordFragmentId = cachedFragment.WordFragmentId,
                    Fragment = cachedFragment.Fragment
                };
                return true;
            }
            wordFragment = null;
            return false;
        }

        /// <summary>
        /// Store a fragment in the cache.
        /// </summary>
        /// <param name="wordFragment">The fragment to store.</param>
        public void Store(WordFragment wordFragment)
        {
            // The stored entry is a copy, so later changes to the caller's object do not alter the
            // cache. A fragment that is already cached is replaced, and a null Fragment throws.
            _wordFragments[wordFragment.Fragment] = new WordFragment
            {
                WordFragmentId = wordFragment.WordFragmentId,
                Fragment = wordFragment.Fragment
            };
        }

        /// <summary>
        /// Clear the entire cache.
        /// </summary>
        public void Clear()
        {
            _wordFragments.Clear();
        }
    }
}
