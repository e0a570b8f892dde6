// Stand-in for the EWS managed API, written from the calls of Belveza.Runtime.Wrappers.ExchangeWS:
// search filters, kept as data (property, value, operator) as BuildSearchFilter composes them.
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public abstract class SearchFilter
    {
        internal PropertyDefinitionBase Property;
        internal object Value;
        SearchFilter(PropertyDefinitionBase property, object value) { Property = property; Value = value; }

        public class SearchFilterCollection : SearchFilter
        {
            readonly List<SearchFilter> filters = new List<SearchFilter>();
            /// <summary>
            /// The logical operator is kept as Value in this stub; the EWS collection exposes it
            /// through a LogicalOperator property instead.
            /// </summary>
            public SearchFilterCollection(LogicalOperator logicalOperator, params SearchFilter[] searchFilters) : base(null, logicalOperator) { filters.AddRange(searchFilters); }
            public void Add(SearchFilter searchFilter) => filters.Add(searchFilter);
            public int Count => filters.Count;
            public SearchFilter this[int index] => filters[index];
        }

        public class IsEqualTo : SearchFilter { public IsEqualTo(PropertyDefinitionBase p, object value) : base(p, value) { } }
        public class IsGreaterThanOrEqualTo : SearchFilter { public IsGreaterThanOrEqualTo(PropertyDefinitionBase p, object value) : base(p, value) { } }
        public class IsLessThanOrEqualTo : SearchFilter { public IsLessThanOrEqualTo(PropertyDefinitionBase p, object value) : base(p, value) { } }
        public class ContainsSubstring : SearchFilter { public ContainsSubstring(PropertyDefinitionBase p, string value) : base(p, value) { } }
        public class Exists : SearchFilter { public Exists(PropertyDefinitionBase p) : base(p, null) { } }
        public class Not : SearchFilter { public Not(SearchFilter searchFilter) : base(null, searchFilter) { } }
    }
}
