// Stand-in for WMI's query object (WMI can't be had under Mono): holds the WQL text.
namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; }
    }
}
