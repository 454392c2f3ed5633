// Stand-in for Wintellect.PowerCollections.Set<T>, which no package registry serves here:
// only the members the viewer database calls (new, Add, Contains, Clear, Count), handed on to HashSet<T>.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    /// <summary>
    /// An unordered set of distinct items.
    /// </summary>
    public class Set<T> : HashSet<T>
    {
    }
}
