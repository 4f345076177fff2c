/*
 * Lists the connection methods and gives the interface through which a connection reports its
 * method.
 */
namespace Zaldetor
{
    public enum ZALDETOR_CONNECT_METHOD
    {
        CONNECT_METHOD_ETHERNET_CLIENT = 1,
        CONNECT_METHOD_SERIALPORT = 2,
    }

    public interface IConnect
    {
        int GetKind();
    }
}
