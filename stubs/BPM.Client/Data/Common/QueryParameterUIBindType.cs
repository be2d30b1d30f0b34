// Stand-in for the product's client library (BPM.Client.Data.Common): which control a parameter is bound to.
using System;

namespace BPM.Client.Data.Common
{
    [Flags]
    public enum QueryParameterUIBindType
    {
        QuickSearch = 1,
        AdvancedSearch = 2,
        BeginDate = 4,
        EndDate = 8
    }
}
