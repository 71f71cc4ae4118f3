// Stand-in for Prism.Forms' Prism.Navigation.NavigationParameters (the library is not served here).
using System.Collections;
using System.Collections.Generic;

namespace Prism.Navigation
{
    /// <summary>
    /// Key/value pairs in the order they were added. No Count property on purpose: the view
    /// models call LINQ's Count().
    /// </summary>
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
