using System.Collections.Generic;

namespace BriviNex.BaseLib.Collections.Generic
{
    /// <summary>
    /// A read-only view of a collection whose items are identified by keys.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys.</typeparam>
    /// <typeparam name="TItem">The type of the items.</typeparam>
    public interface IReadOnlyKeyedCollection<TKey, TItem> : IReadOnlyCollection<TItem>
    {
    }
}
