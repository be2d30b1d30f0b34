// Stand-in for the product's client library (BPM.Client.Data.Common): the parameters of a report or query.
using System.Collections.Generic;

namespace BPM.Client.Data.Common
{
    public class QueryParameterCollection : List<QueryParameter>
    {
        /// <summary>
        /// The parameter of that name, or null.
        /// </summary>
        public QueryParameter TryGetItem(string name)
        {
            return Find(p => p.Name == name);
        }
    }
}
