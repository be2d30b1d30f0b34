// Stand-in for the product's client library (BPM.Client.Data.Common): a parameter of a report or
// query as the search and period controls show it.
namespace BPM.Client.Data.Common
{
    public class QueryParameter
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string FriendlyName { get; set; }

        public string Description { get; set; }

        public QueryParameterUIBindType ParameterUIBindType { get; set; }
    }
}
