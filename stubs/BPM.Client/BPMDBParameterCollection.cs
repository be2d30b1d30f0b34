// Stand-in for the product's client library (BPM.Client): the parameters of one command.
using System.Collections.Generic;

namespace BPM.Client
{
    public class BPMDBParameterCollection : List<BPMDBParameter>
    {
    }
}
