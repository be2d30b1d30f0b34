// Stand-in for the product's client library (BPM.Client): how DataSourceManager runs a command.
namespace BPM.Client
{
    public enum BPMCommandType
    {
        Query,
        StoreProcedure
    }
}
