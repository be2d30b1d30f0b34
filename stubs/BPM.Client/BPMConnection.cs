// Stand-in for the product's client library (BPM.Client): the connection to the product's server.
// The real one signs the web user in to the server; this one has no sign-in, it only opens and closes.
namespace BPM.Client
{
    public class BPMConnection
    {
        internal bool IsOpen { get; private set; }

        public void WebOpen()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }
    }
}
