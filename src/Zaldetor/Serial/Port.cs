/*
 * The serial-port connection kind; it adds only GetKind, which reports the serial method.
 */
namespace Zaldetor.Serial
{
    public class Port : Zaldetor.Connection
    {
        public override int GetKind()
        {
            return (int)Zaldetor.ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT;
        }
    }
}
