/*
 * Routes CL5k2 packet building and reply parsing to a PLU or ingredient generator according to the
 * connection's WorkData, and each generator then picks the operation from WorkType. The
 * one-argument constructor creates both generators. The two-argument one creates only the
 * generator for nDataType and leaves both null for any other type.
 */
using Zaldetor;
using Cl5k2;
using CL5k2_Definition;


namespace Zaldetor.Interpreter
{
    public class LibCl5k2
    {
        Cl5k2.Plu pluGenerator;
        Cl5k2.Ingredient ingredientGenerator;

        public LibCl5k2(LibConfig dataSchema)
        {
            pluGenerator = new Cl5k2.Plu(dataSchema.UserLevel, dataSchema.GetTableSchema((int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU));
            ingredientGenerator = new Cl5k2.Ingredient(dataSchema.UserLevel);
        }

        /// <summary>
        /// With this constructor, WorkData on every connection passed in must match nDataType,
        /// since the other generator field stays null.
        /// </summary>
        public LibCl5k2(LibConfig dataSchema, int nDataType)
        {
            switch (nDataType)
            {
                case (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU:
                    pluGenerator = new Cl5k2.Plu(dataSchema.UserLevel, dataSchema.GetTableSchema((int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU));
                    break;
                case (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_INGREDIENT:
                    ingredientGenerator = new Cl5k2.Ingredient(dataSchema.UserLevel);
                    break;
            }
        }

        /// <summary>
        /// Returns the command bytes from the chosen generator, or null with nResult unchanged when
        /// WorkData matches neither PLU nor ingredient.
        /// </summary>
        public byte[] GenerateSendData(int nLanguage, IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] sendBuffer = null;

            int nDataKind = 0;
            // Any kind other than an Ethernet client is treated as a serial port, unlike
            // InterpreteRecvData, which checks for serial explicitly.
            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                nDataKind = ((Zaldetor.Ethernet.Client)scaleConnect).WorkData;
            }
            else
            {
                nDataKind = ((Zaldetor.Serial.Port)scaleConnect).WorkData;
            }

            switch (nDataKind)
            {
                case (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU:
                    sendBuffer = pluGenerator.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_INGREDIENT:
                    sendBuffer = ingredientGenerator.MakePacket(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                default:
                    break;
            }

            return sendBuffer;
        }

        /// <summary>
        /// Parses a reply with the generator matching WorkData. The connection's WorkData and
        /// WorkType must still be those used when the command was built, so the reply reaches the
        /// parser for that data kind and operation.
        /// </summary>
        public Zaldetor.Scale.Data.IData InterpreteRecvData(int nLanguage, IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.IData recvData = null;
            int nDataKind = 0;
            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                nDataKind = ((Zaldetor.Ethernet.Client)scaleConnect).WorkData;
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                nDataKind = ((Zaldetor.Serial.Port)scaleConnect).WorkData;
            }
            switch (nDataKind)
            {
                case (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU:
                    recvData = pluGenerator.RecvPacket(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;
                case (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_INGREDIENT:
                    recvData = ingredientGenerator.RecvPacket(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;
                default:
                    break;
            }

            return recvData;
        }
    }
}
