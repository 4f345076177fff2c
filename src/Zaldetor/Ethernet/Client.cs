/*
 * The Ethernet connection kind; it adds only GetKind, which reports the Ethernet client method.
 */
namespace Zaldetor.Ethernet
{
    public class Client : Zaldetor.Connection
    {
        public override int GetKind()
        {
            return (int)Zaldetor.ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT;
        }
    }
}
