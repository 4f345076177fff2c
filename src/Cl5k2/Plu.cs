/*
 * Builds the byte commands sent to a scale for PLU records and turns the scale's replies back into
 * Plu data objects. MakePacket and RecvPacket read the work type from the Ethernet or serial
 * connection and hand off to one Make4 builder or Interprete4 parser, so a caller sends the buffer
 * from MakePacket and passes the reply for the same work type to RecvPacket. The download builder
 * writes a run of tagged fields, each gated by the PluSchema entry and the user level given to the
 * constructor. The upload parser reads the same tagged layout back through SetField. Results
 * travel in the ref nResult argument, and four of the five builders return null when the
 * department or PLU number is below 1.
 */
using System;
using System.Collections.Generic;

namespace Cl5k2
{
    /// <summary>
    /// Holds no state besides the user level and schema set at construction, so one instance can
    /// build and parse many records in turn, as long as the connection's work type matches each
    /// call.
    /// </summary>
    class Plu
    {
        /// <summary>
        /// Values returned by IConnect.GetKind. With any other kind the work type stays 0, so
        /// MakePacket and RecvPacket fall to their default branch and return null, and the version
        /// string read by the builders stays empty.
        /// </summary>
        private const int KIND_ETHERNET = 1;
        private const int KIND_SERIAL = 2;
        /// <summary>
        /// Work types read from the connection's WorkType property. MakePacket and RecvPacket
        /// switch on them to pick a builder and a parser; WORK_DELETE_ONE replies are parsed by
        /// Interprete4Download, not by a delete parser.
        /// </summary>
        private const int WORK_DOWNLOAD = 1000;
        private const int WORK_UPLOAD = 2000;
        private const int WORK_UPLOAD_ONE = 2001;
        private const int WORK_DELETE_ONE = 5000;
        private const int WORK_DELETE = 5001;
        /// <summary>
        /// Data versions from VERSION.GetIntDataVer for which Make4Download sends fields 17 and 19
        /// as two-byte 'W' values. Every other data version gets one-byte 'B' values for those two
        /// fields.
        /// </summary>
        private const int DATA_VER37 = 170;
        private const int DATA_VER40 = 220;
        /// <summary>
        /// Compared in SetField with the nation from VERSION.GetNation. For this nation the prefix
        /// field (id 3) is read back as a number; otherwise it is read back as text.
        /// </summary>
        private const int COUNTRY_KOREA_UK_FRANCE = 1;
        /// <summary>
        /// Written to the ref nResult argument. Several early returns in builders and parsers leave
        /// nResult untouched, so callers then see whatever value they passed in.
        /// </summary>
        private const int RESULT_SUCCESS = 1;
        private const int RESULT_FAIL = 0;
        /// <summary>
        /// Set when the record's department or PLU number is below 1; the builder then returns null
        /// without building any bytes.
        /// </summary>
        private const int ERROR_INVALID_PLU = -1003;
        /// <summary>
        /// Negated with Math.Abs and formatted with {0:D2}, so the error text reads "W02:E97". It
        /// is used when a reply is empty, too short, marked with 'E' or carries no valid PLU.
        /// </summary>
        private const int ERROR_RESPONSE = -97;
        /// <summary>
        /// Line feed that ends each outgoing command and marks where the text collected from a
        /// reply stops.
        /// </summary>
        private const byte LF = 0x0a;
        /// <summary>
        /// Interprete4Upload parses a reply only when its very first byte is this letter.
        /// </summary>
        private const char CMD_START_CHAR = 'W';

        /// <summary>
        /// Caller's access level. Make4Download sends an optional field only if the schema entry's
        /// nLevel is from 1 up to this value.
        /// </summary>
        private int UserLevel;
        /// <summary>
        /// Field id to FieldInfo map that decides which optional fields Make4Download sends. It
        /// must not be null when Make4Download runs, since every optional field first calls
        /// ContainsKey on it.
        /// </summary>
        private Dictionary<int, Zaldetor.FieldInfo> PluSchema = null;

        /// <summary>
        /// Keeps a reference to the schema dictionary rather than a copy, so entries the caller
        /// changes later take effect on the next Make4Download.
        /// </summary>
        public Plu(int nUserLevel, Dictionary<int, Zaldetor.FieldInfo> dicPluSchema)
        {
            UserLevel = nUserLevel;
            PluSchema = dicPluSchema;
        }
        /// <summary>
        /// Reads WorkType from the concrete connection class, Ethernet client or serial port, and
        /// delegates to the matching builder, which also sets nResult. The connection's work type
        /// must be set before this call, since it alone selects the command. An unknown kind or
        /// work type returns null and leaves nResult as passed in.
        /// </summary>
        public byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            #region Variable
            byte[] btBuffer = null;
            int nWorkType = 0;
            #endregion

            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                nWorkType = ((Zaldetor.Ethernet.Client)scaleConnect).WorkType;
            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                nWorkType = ((Zaldetor.Serial.Port)scaleConnect).WorkType;
            }
            switch (nWorkType)
            {
                #region WorkType Download
                case WORK_DOWNLOAD:
                    btBuffer = Make4Download(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                #endregion

                #region WorkType Upload
                case WORK_UPLOAD:
                    btBuffer = Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                #endregion

                #region WorkType Upload One
                case WORK_UPLOAD_ONE:
                    btBuffer = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                #endregion
                #region WorkType Delete
                case WORK_DELETE:
                    btBuffer = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                #endregion

                #region WorkType Delete One
                case WORK_DELETE_ONE:
                    btBuffer = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                #endregion

                default:
                    break;
            }

            return btBuffer;
        }
        /// <summary>
        /// Picks the parser by the connection's current work type, which must still match the
        /// command just sent. Download and delete-one replies both go to Interprete4Download,
        /// upload and upload-one replies go to Interprete4Upload, and delete-all replies go to
        /// Interprete4Delete. Any other work type returns null with nResult unchanged.
        /// </summary>
        public Zaldetor.Scale.Data.IData RecvPacket(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.IData _data = null;
            int nWorkType = 0;
            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                nWorkType = ((Zaldetor.Ethernet.Client)scaleConnect).WorkType;
            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                nWorkType = ((Zaldetor.Serial.Port)scaleConnect).WorkType;
            }

            switch (nWorkType)
            {
                case WORK_DOWNLOAD:
                case WORK_DELETE_ONE:
                    _data = Interprete4Download(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;

                case WORK_UPLOAD:
                case WORK_UPLOAD_ONE:
                    _data = Interprete4Upload(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;
                case WORK_DELETE:
                    _data = Interprete4Delete(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;


                default:
                    break;
            }
            return _data;

        }
        /// <summary>
        /// Serialises one Plu record into a write command: a text header, then tagged fields, then
        /// a one-byte checksum. Each field is "F=", the id in two hex digits, ".", the type letter
        /// code, ",", the byte count in hex and ":", followed by the raw value bytes. Fields 1, 2
        /// and 4 are always written; the others are written only when the schema allows them.
        /// Fields go out in code order, not by id, so field 3 and the text fields come last.
        /// </summary>
        public byte[] Make4Download(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            #region Variable
            byte[] btBuffer = null;

            byte[] btTotalBuffer = null;
            byte[] btTemp = null;
            // Scratch area for the field section. i is the write offset into it, and at the end i
            // becomes the field-section length that is written into the header.
            byte[] btName = new byte[4096];
            string strTemp = "";

            Zaldetor.FieldInfo _info = null;
            string strVer = "";
            #endregion Variable

            // The version string comes from the connection's ScaleInfo. With neither kind it stays
            // empty, and GetIntDataVer then decides the width of fields 17 and 19 from that empty
            // string.
            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();

            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();

            }
            #region Variable
            int i = 0;
            int p = 0;
            int size = 0;
            // Only nDataVer affects the output of this method, by choosing the width of fields 17
            // and 19.
            int nDataVer = Zaldetor.VERSION.GetIntDataVer(strVer);
            Zaldetor.VERSION.GetStrFwVer(strVer);

            Zaldetor.Scale.Data.Structure.Plu data = (Zaldetor.Scale.Data.Structure.Plu)sendData;
            #endregion Variable

            // Department and PLU numbers must be at least 1. Otherwise nResult gets
            // ERROR_INVALID_PLU and null is returned before anything is written.
            if (data.nDepart < 1 || data.nPLU < 1)
            {
                nResult = ERROR_INVALID_PLU;
                return btTotalBuffer;
            }
            // Field 1 carries the department in 2 bytes with type 'W', so its header reads
            // "F=01.57,2:". The value bytes are the first size bytes of BitConverter.GetBytes,
            // which on a little-endian machine are the low-order bytes.
            p = 1; size = 2;
            // The type letter is passed as its character code, so 'W' becomes "57", 'L' "4C",
            // 'B' "42", 'M' "4D" and 'S' "53".
            strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
            Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
            i += btBuffer.Length;
            Buffer.BlockCopy(System.BitConverter.GetBytes(data.nDepart), 0, btName, i, size);
            i += size;

            // Field 2 is the PLU number in 4 bytes with type 'L', header "F=02.4C,4:". Like fields
            // 1 and 4, it is sent without any schema check.
            p = 2; size = 4;
            strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
            Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
            i += btBuffer.Length;
            Buffer.BlockCopy(System.BitConverter.GetBytes(data.nPLU), 0, btName, i, size);
            i += size;

            // Field 4 is the PLU type as a single 'M'-typed byte, header "F=04.4D,1:". Field 3 is
            // not written here; it comes near the end of the field list.
            p = 4; size = 1;
            strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'M', size);
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
            Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
            i += btBuffer.Length;
            Buffer.BlockCopy(BitConverter.GetBytes(data.nPLUType), 0, btName, i, size);
            i += size;
            #region Normal
            #region 5
            // From here on each field is optional. It is written only if PluSchema has the id and
            // that entry's nLevel is 1 or more and not above UserLevel. For example, with
            // UserLevel 2 an entry at level 2 is sent, while entries at level 3 or 0 are dropped
            // with no placeholder.
            p = 5; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nWeightUnit), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 6
            // Field 6 is the unit price in four bytes typed 'L', header "F=06.4C,4:". SetField
            // reads it back into a uint.
            p = 6; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nUnitPrice), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 8
            // Field 8 is one 'B' byte, header "F=08.42,1:". Only the first byte of nTaxNo's
            // BitConverter form is sent, while SetField reads the value back into a ushort.
            p = 8; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nTaxNo), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 9
            // Field 9 sends nGroup as two 'W' bytes, header "F=09.57,2:". SetField stores it back
            // in nGroup under id 9.
            p = 9; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nGroup), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 11
            // Field ids are printed in hex, so id 11 appears as "F=0B.4C,4:" and id 100 later
            // appears as "F=64.4C,4:".
            p = 11; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nItemCode), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 12
            // Field 12 is one byte, header "F=0C.42,1:". Field 13, which follows, is the four-byte
            // tare value with header "F=0D.4C,4:".
            p = 12; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nTareNo), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 13
            p = 13; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nTare), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 14
            // Field 14 sends nPieces in two bytes, header "F=0E.57,2:". Field 15, which follows,
            // is a single byte with header "F=0F.42,1:".
            p = 14; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPieces), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 15
            p = 15; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nQuatSymbol), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 16
            // Field 16 sends nSellDate as four 'L' bytes, header "F=10.4C,4:".
            p = 16; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nSellDate), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 17
            // The width of field 17 depends on the scale's data version. For DATA_VER37 or
            // DATA_VER40 it is two bytes typed 'W' ("F=11.57,2:"); for any other version it is one
            // byte typed 'B' ("F=11.42,1:"), and only the first byte of nSellTime's BitConverter
            // form is sent.
            p = 17;
            if (nDataVer == DATA_VER37 || nDataVer == DATA_VER40)
            {
                size = 2;
                if (PluSchema.ContainsKey(p))
                {
                    _info = PluSchema[p];
                    if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                    {
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(BitConverter.GetBytes(data.nSellTime), 0, btName, i, size);
                        i += size;
                    }
                }
            }
            else
            {
                size = 1;
                if (PluSchema.ContainsKey(p))
                {
                    _info = PluSchema[p];
                    if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                    {
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(BitConverter.GetBytes(data.nSellTime), 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 18
            // Field 18 is always two bytes typed 'W', header "F=12.57,2:", with no version switch,
            // unlike fields 17 and 19 around it.
            p = 18; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPackDate), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 19
            // Field 19 follows the same data-version rule as field 17, this time for nPackTime:
            // "F=13.57,2:" with two bytes, or "F=13.42,1:" with one byte.
            p = 19;
            if (nDataVer == DATA_VER37 || nDataVer == DATA_VER40)
            {
                size = 2;
                if (PluSchema.ContainsKey(p))
                {
                    _info = PluSchema[p];
                    if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                    {
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(BitConverter.GetBytes(data.nPackTime), 0, btName, i, size);
                        i += size;
                    }
                }
            }
            else
            {
                size = 1;
                if (PluSchema.ContainsKey(p))
                {
                    _info = PluSchema[p];
                    if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                    {
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(BitConverter.GetBytes(data.nPackTime), 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 20
            // Field 20 gives "F=14.57,2:". Field 21 is not sent, so the next block jumps to id 22
            // ("F=16.57,2:").
            p = 20; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nProduceDate), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 22
            p = 22; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nCookDate), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 23
            // Field 23 writes two bytes of nTareLimit, header "F=17.57,2:". SetField reads the
            // value back into a uint.
            p = 23; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nTareLimit), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 24
            // Field 24 is written as four bytes under type letter 'W', header "F=18.57,4:". The
            // type letter and the size are set separately in each block, so changing one leaves
            // the other as it is.
            p = 24; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPerTare), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 25
            // Field 25 gives "F=19.57,2:", and field 26 after it is a single byte with header
            // "F=1A.42,1:".
            p = 25; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nIngredient), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 26
            p = 26; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPriceType), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 35
            // Field 35 gives "F=23.57,2:". Field 36 after it sends one byte of nPicture
            // ("F=24.42,1:"), and SetField reads that value back into a ushort.
            p = 35; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nTraceability), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 36
            p = 36; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPicture), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 50
            // Field 50 gives "F=32.57,2:" and field 55 gives "F=37.57,2:"; both carry two bytes.
            p = 50; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nBonus), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 55
            p = 55; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nOrigin), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 60
            // Field 60 sends one byte of nLinkPLUCount, header "F=3C.42,1:". The linked department
            // fields 61 and 62 that follow are two bytes each.
            p = 60; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLinkPLUCount), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 61
            p = 61; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLinkPLUDept1), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 62
            p = 62; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLinkPLUDept2), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 64
            // Field 64 gives "F=40.57,2:". The PLU-number fields 65, 66, 68 and 69 that follow are
            // four 'L' bytes each, with headers "F=41.4C,4:", "F=42.4C,4:", "F=44.4C,4:" and
            // "F=45.4C,4:".
            p = 64; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nCouplePLUDept), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 65
            p = 65; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLinkPLUNo1), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 66
            p = 66; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLinkPLUNo2), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 68
            p = 68; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nCouplePLUNo), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 69
            p = 69; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nRefPLUNo), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 70
            // Field 70 gives "F=46.57,2:" and field 71 gives "F=47.57,2:".
            p = 70; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNutrifact), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 71
            p = 71; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nRefPLUDept), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 80
            // The label and barcode fields 80, 81, 85 and 86 are two 'W' bytes each, with headers
            // "F=50.57,2:", "F=51.57,2:", "F=55.57,2:" and "F=56.57,2:".
            p = 80; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLabel1), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 81
            p = 81; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nLabel2), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 85
            p = 85; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nBarcode1), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 86
            p = 86; size = 2;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nBarcode2), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 90
            // Field 90 is one byte, header "F=5A.42,1:", and field 91 is four bytes, header
            // "F=5B.4C,4:".
            p = 90; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nSaleMSG), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 91
            p = 91; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nSpecialPrice), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 100
            // Field 100 is the last numeric field in id order, but fields 3, 76 to 79, 39 to 46
            // and 51 are still written after it.
            p = 100; size = 4;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'L', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nFixWeight), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 3
            // Field 3 is also skipped when strPrefix is null. The prefix is parsed by
            // Convert.ToInt16 as decimal text and sent as two bytes, so "12" becomes 12. Text that
            // is not a number in the Int16 range makes Convert throw FormatException or
            // OverflowException.
            p = 3; size = 2;
            if (PluSchema.ContainsKey(p) && (data.strPrefix != null))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'W', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(System.Convert.ToInt16(data.strPrefix)), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 76
            // Fields 76 to 79 are single bytes. Field 76's header "F=4C.42,1:" shows the id in the
            // first hex pair and the type code in the second, so an id equal to a type code does
            // not clash.
            p = 76; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nSellByDateFlag), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 77
            p = 77; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nSellByTimeFlag), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 78
            p = 78; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPackedDateFlag), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 79
            p = 79; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nPackedTimeFlag), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 39
            // Fields 39 to 46 send nNameFontSize1 to nNameFontSize8 as one byte each, headers
            // "F=27.42,1:" through "F=2E.42,1:".
            p = 39; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize1), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 40
            p = 40; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize2), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 41
            p = 41; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize3), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 42
            p = 42; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize4), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 43
            p = 43; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize5), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 44
            p = 44; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize6), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 45
            p = 45; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize7), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 46
            p = 46; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nNameFontSize8), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 51
            // Field 51 is one byte, header "F=33.42,1:". It is the last fixed-size field before
            // the text fields.
            p = 51; size = 1;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'B', size);
                    btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                    Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                    i += btBuffer.Length;
                    Buffer.BlockCopy(BitConverter.GetBytes(data.nTraceItemFlag), 0, btName, i, size);
                    i += size;
                }
            }
            #endregion
            #region 10
            // Text fields follow. Each string is converted to bytes with the code page for
            // nLanguage and cut to a byte limit, here 54; the size in the header is the byte count
            // after the cut. A null string skips the field even when the schema allows it. For a
            // 10-byte name the header is "F=0A.53,A:".
            p = 10;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName1 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName1, nLanguage);
                        // The cut counts bytes, not characters, so a 60-byte name keeps its first
                        // 54 bytes and its header size reads "36".
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 30
            // Names 2 and 3 use ids 30 and 31, headers "F=1E.53,…" and "F=1F.53,…", with the same
            // 54-byte limit.
            p = 30;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName2 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName2, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 31
            p = 31;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName3 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName3, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 92
            // Names 4 to 8 use ids 92 to 96 (hex 5C to 60), each with the 54-byte limit.
            p = 92;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName4 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName4, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 93
            p = 93;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName5 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName5, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 94
            p = 94;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName6 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName6, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 95
            p = 95;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName7 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName7, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 96
            p = 96;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strName8 != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName8, nLanguage);
                        size = (btTemp.Length > 54) ? 54 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 49
            // Field 49 is limited to 20 bytes, so its size prints as at most "14".
            p = 49;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strBarcodeEx != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strBarcodeEx, nLanguage);
                        size = (btTemp.Length > 20) ? 20 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 99
            // Field 99 allows up to 300 bytes, so its size can print as three hex digits, "12C"
            // for the full 300. The fixed-width fields and the 54-byte names fit in one or two
            // digits.
            p = 99;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strDirectIngredient != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strDirectIngredient, nLanguage);
                        size = (btTemp.Length > 300) ? 300 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion
            #region 101
            // Field 101 is limited to 50 bytes. SetField has no case for id 101, so an upload
            // never fills strPictureFile.
            p = 101;
            if (PluSchema.ContainsKey(p))
            {
                _info = PluSchema[p];
                if ((_info.nLevel > 0) && (_info.nLevel <= UserLevel))
                {
                    if (data.strPictureFile != null)
                    {
                        btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strPictureFile, nLanguage);
                        size = (btTemp.Length > 50) ? 50 : btTemp.Length;
                        strTemp = string.Format("F={0:X2}.{1:X2},{2:X1}:", p, (int)'S', size);
                        btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                        Buffer.BlockCopy(btBuffer, 0, btName, i, btBuffer.Length);
                        i += btBuffer.Length;
                        Buffer.BlockCopy(btTemp, 0, btName, i, size);
                        i += size;
                    }
                }
            }
            #endregion

            #endregion Normal
            // size now holds the length of all the field bytes. The checksum is stored just after
            // them and is not counted in the length sent in the header.
            size = i;

            // CHECKSUM.GetBcc runs over exactly the field bytes, from offset 0 up to size, so the
            // checksum byte is computed from everything after the header.
            btName[i] = Zaldetor.CHECKSUM.GetBcc(btName, 0, size);
            ++i;

            // The header carries the PLU in five hex digits, the department in two and the
            // field-section length in four. For example, PLU 123, department 1 and 40 field bytes
            // give "W02A0007B,01L0028:".
            strTemp = string.Format("W02A{0:X5},{1:X2}L{2:X4}:", data.nPLU, data.nDepart, size);
            #region Packet
            // size switches to the body length including the checksum byte, and i restarts at 0 to
            // fill the final buffer.
            size = i;
            i = 0;
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
            // btTotalBuffer is still null at this point, so the array is always created here, with
            // room for exactly the header and the body.
            if (btTotalBuffer == null)
            {
                btTotalBuffer = new byte[size + btBuffer.Length];
            }
            Buffer.BlockCopy(btBuffer, 0, btTotalBuffer, i, btBuffer.Length);
            i += btBuffer.Length;

            Buffer.BlockCopy(btName, 0, btTotalBuffer, i, size);
            i += size;

            #endregion
            // Success
            nResult = RESULT_SUCCESS;
            // The result is the header bytes followed by the fields and the checksum, with no
            // trailing LF.
            return btTotalBuffer;
        }
        /// <summary>
        /// Builds the read request for one PLU: "R02F", the department in two hex digits, the PLU
        /// in six, then ",00" and a line feed. Department 1 and PLU 123 give "R02F0100007B,00"
        /// followed by LF. RecvPacket routes the reply to Interprete4Upload.
        /// </summary>
        public byte[] Make4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            #region Variable
            byte[] btBuffer = null;
            byte[] btTotalBuffer = null;

            string strTemp = "";
            string strVer = "";
            #endregion

            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();

            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                    ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                    strVer = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();

            }
            #region Variable
            int i = 0;

            Zaldetor.VERSION.GetNation(strVer);
            Zaldetor.VERSION.GetIntDataVer(strVer);
            Zaldetor.VERSION.GetIntMainVer(strVer);

            Zaldetor.Scale.Data.Structure.Plu data = (Zaldetor.Scale.Data.Structure.Plu)sendData;
            #endregion Variable

            // The same department and PLU check as in Make4Download applies; on failure null is
            // returned with ERROR_INVALID_PLU.
            if (data.nDepart < 1 || data.nPLU < 1)
            {
                nResult = ERROR_INVALID_PLU;
                return btTotalBuffer;
            }

            strTemp = string.Format("R02F{0:X2}{1:X6},00", data.nDepart, data.nPLU);
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);

            // One extra byte holds the terminating LF after the text.
            btTotalBuffer = new byte[btBuffer.Length + 1];
            Buffer.BlockCopy(btBuffer, 0, btTotalBuffer, i, btBuffer.Length);

            btTotalBuffer[btBuffer.Length] = LF;

            // The array holds at least the LF, so nResult is always set to RESULT_SUCCESS here.
            if (btTotalBuffer.Length > 0)
            {
                nResult = RESULT_SUCCESS;
            }
            else
            {
                nResult = RESULT_FAIL;
            }
            return btTotalBuffer;
        }
        /// <summary>
        /// Builds the same request as Make4Upload but with the command "R13F" instead of "R02F".
        /// Department 2 and PLU 5 give "R13F02000005,00" followed by LF. Its reply also goes to
        /// Interprete4Upload.
        /// </summary>
        public byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            #region Variable
            byte[] btBuffer = null;
            byte[] btTotalBuffer = null;

            string strTemp = "";
            string strVer = "";
            #endregion

            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();

            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();
            }
            #region Variable
            int i = 0;

            Zaldetor.VERSION.GetNation(strVer);
            Zaldetor.VERSION.GetIntDataVer(strVer);
            Zaldetor.VERSION.GetIntMainVer(strVer);

            Zaldetor.Scale.Data.Structure.Plu data = (Zaldetor.Scale.Data.Structure.Plu)sendData;
            #endregion Variable

            if (data.nDepart < 1 || data.nPLU < 1)
            {
                nResult = ERROR_INVALID_PLU;
                return btTotalBuffer;
            }

            // Formats X2 and X6 are minimum widths; a department above 255 or a PLU above 0xFFFFFF
            // prints with extra digits and shifts the rest of the text.
            strTemp = string.Format("R13F{0:X2}{1:X6},00", data.nDepart, data.nPLU);
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);

            btTotalBuffer = new byte[btBuffer.Length + 1];
            Buffer.BlockCopy(btBuffer, 0, btTotalBuffer, i, btBuffer.Length);

            btTotalBuffer[btBuffer.Length] = LF;

            if (btTotalBuffer.Length > 0)
            {
                nResult = RESULT_SUCCESS;
            }
            else
            {
                nResult = RESULT_FAIL;
            }

            return btTotalBuffer;
        }
        /// <summary>
        /// Builds the delete-all command, which reads no record fields: the fixed text "C43A02" and
        /// a line feed. The command is produced only for scale versions whose main number is above
        /// 134, or exactly 134 with a sub number of at least 4.
        /// </summary>
        public byte[] Make4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            #region Variable
            byte[] btTotalBuffer = null;
            string strVer = "";
            #endregion

            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();

            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                strVer = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();
            }
            #region Variable
            // Version strings shorter than five characters after trimming return null with nResult
            // unchanged. This includes the empty string left when the connection kind is neither
            // Ethernet nor serial.
            strVer = strVer.Trim();
            if (5 > strVer.Length)
            {
                return btTotalBuffer;
            }
            int nMainVer = Zaldetor.VERSION.GetIntMainVer(strVer);
            int nSubVer = Zaldetor.VERSION.GetIntSubVer(strVer);
            #endregion Variable
            // nResult starts as RESULT_FAIL and the 7-byte array is allocated before the version
            // test. An older scale therefore gets a non-null array of seven zero bytes together
            // with RESULT_FAIL, so callers must check nResult rather than null.
            nResult = RESULT_FAIL;
            btTotalBuffer = new byte[7];
            // Example: main 134 with sub 3 fails the test, while main 134 with sub 4 and main 135
            // with any sub pass.
            if ((nMainVer == 134 && nSubVer >= 4) || (nMainVer > 134))
            {
                int i = 0;
                // command
                btTotalBuffer[i++] = (byte)'C';
                btTotalBuffer[i++] = (byte)'4';
                btTotalBuffer[i++] = (byte)'3';
                btTotalBuffer[i++] = (byte)'A';
                btTotalBuffer[i++] = (byte)'0';
                btTotalBuffer[i++] = (byte)'2';
                btTotalBuffer[i++] = LF;
                nResult = RESULT_SUCCESS;

            }

            return btTotalBuffer;
        }
        /// <summary>
        /// Builds the delete-one command: the text "C43F13," then the department and PLU numbers in
        /// binary, then LF. Unlike the other builders it does not read the connection, the schema
        /// or the version. RecvPacket passes its reply to Interprete4Download.
        /// </summary>
        public byte[] Make4DeleteOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            #region Variable
            byte[] btBuffer = null;
            byte[] btTotalBuffer = null;
            byte[] btTemp = new byte[4096];

            int p = 0;
            int i = 0;

            string strTemp = "";
            #endregion

            #region Variable
            Zaldetor.Scale.Data.Structure.Plu data = (Zaldetor.Scale.Data.Structure.Plu)sendData;
            #endregion Variable

            if (data.nDepart < 1 || data.nPLU < 1)
            {
                nResult = ERROR_INVALID_PLU;
                return btTotalBuffer;
            }
            #region DelPLUOne Command
            strTemp = "C43F13,";
            btBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
            Buffer.BlockCopy(btBuffer, 0, btTemp, i, btBuffer.Length);
            i += btBuffer.Length;

            // Two bytes of the department and four of the PLU are copied from their BitConverter
            // results, but i moves on by the full length of each result. Any bytes passed over
            // keep the zero they had in the freshly allocated btTemp.
            p = 2;
            btBuffer = System.BitConverter.GetBytes(data.nDepart);
            Buffer.BlockCopy(btBuffer, 0, btTemp, i, p);
            i += btBuffer.Length;

            p = 4;
            btBuffer = System.BitConverter.GetBytes(data.nPLU);
            Buffer.BlockCopy(btBuffer, 0, btTemp, i, p);
            i += btBuffer.Length;

            btTemp[i++] = LF;
            #endregion DelPLUOne Command
            // The final array is trimmed to the i bytes written, so it always ends with the LF.
            btTotalBuffer = new byte[i];
            Buffer.BlockCopy(btTemp, 0, btTotalBuffer, 0, i);

            if (btTotalBuffer.Length > 0)
            {
                nResult = RESULT_SUCCESS;
            }
            else
            {
                nResult = RESULT_FAIL;
            }

            return btTotalBuffer;
        }

        /// <summary>
        /// Turns the delete-all reply into a Plu whose strName1 holds a status text. A null or
        /// empty reply gives "W02:E97" with department and PLU 0 and leaves nResult unchanged.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Plu PluInfo = new Zaldetor.Scale.Data.Structure.Plu();
            if (btRecvBuffer == null || nRecvSize == 0)
            {
                PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                PluInfo.nDepart = 0;
                PluInfo.nPLU = 0;
                return PluInfo;
            }

            int i = 0;
            int size = 0;
            string errorCode = "";
            // errorCode collects the reply text from RecvHandler's start position up to the first
            // LF, or up to nRecvSize when there is none.
            i = RecvHandler.GetStartPosition(btRecvBuffer, nRecvSize);
            while (i + size < nRecvSize && btRecvBuffer[i + size] != LF)
            {
                errorCode += (char)btRecvBuffer[i + size];
                size++;
            }

            // nResult is RESULT_SUCCESS for any non-empty reply. The outcome is carried by
            // strName1, with department and PLU set to 1 when the reply was answered and 0 on
            // error.
            nResult = RESULT_SUCCESS;
            // Index 9 is read only when it was received.
            if (nRecvSize > 9)
            {
                // The byte at fixed offset 9 decides the outcome: 'N' or 'S' gives "C016:" plus
                // the collected text, an LF there gives "W02:O001", and any other byte gives the
                // error text.
                switch ((char)btRecvBuffer[9])
                {
                    case 'N':
                    case 'S':
                        PluInfo.nDepart = 1;
                        PluInfo.nNo = 1;
                        PluInfo.nPLU = 1;
                        PluInfo.strName1 = "C016:" + errorCode;
                        break;
                    case (char)LF:
                        PluInfo.nDepart = 1;
                        PluInfo.nNo = 1;
                        PluInfo.nPLU = 1;
                        PluInfo.strName1 = "W02:O001";
                        break;
                    default:
                        PluInfo.nDepart = 1;
                        PluInfo.nNo = 1;
                        PluInfo.nPLU = 1;
                        PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                        break;

                }

            }
            else
            {
                // A reply of nine bytes or fewer gets the error text with department and PLU 0,
                // while nResult stays RESULT_SUCCESS.
                PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                PluInfo.nDepart = 0;
                PluInfo.nPLU = 0;
            }

            return PluInfo;
        }
        /// <summary>
        /// Parses a reply using a version string instead of a connection. The text from
        /// RecvHandler's data position up to LF is kept in strName1, and the two bytes just after
        /// that position are read with BitConverter.ToUInt16 as the PLU number.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4DeleteOne(int nLanguage, string strVersion, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Plu PluInfo = new Zaldetor.Scale.Data.Structure.Plu();
            if (btRecvBuffer == null || nRecvSize == 0)
            {
                PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                PluInfo.nDepart = 0;
                PluInfo.nPLU = 0;
                return PluInfo;
            }

            int p = RecvHandler.GetDataPosition(btRecvBuffer, nRecvSize);
            int size = 0;
            string pluno = "";
            // When the data position is at or past nRecvSize, the loop adds nothing and pluno
            // stays empty.
            while (p + size < nRecvSize && btRecvBuffer[p + size] != LF)
            {
                pluno += (char)btRecvBuffer[p + size];
                size++;
            }
            byte[] btTemp = new byte[2];
            // The copy needs the array to extend to at least p + 3; BlockCopy throws
            // ArgumentException when it ends sooner.
            Buffer.BlockCopy(btRecvBuffer, p + 1, btTemp, 0, 2);

            // The department is fixed at 1 whatever the reply holds, and nResult is RESULT_SUCCESS
            // once a non-empty reply reaches this point.
            PluInfo.nDepart = 1;
            PluInfo.nPLU = System.BitConverter.ToUInt16(btTemp, 0);
            PluInfo.strName1 = pluno;

            nResult = RESULT_SUCCESS;
            return PluInfo;
        }

        /// <summary>
        /// Checks the reply to a download or delete-one command. Null or empty input returns the
        /// error text with nResult unchanged. Otherwise the byte at RecvHandler's data position
        /// decides the result: 'E' gives "W02:E97" with department and PLU 0, and any other byte
        /// sets department, number, PLU, type and price to 1 and stores the reply text in strName1.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4Download(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Plu PluInfo = new Zaldetor.Scale.Data.Structure.Plu();
            if (btRecvBuffer == null || nRecvSize == 0)
            {
                PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                PluInfo.nDepart = 0;
                PluInfo.nPLU = 0;
                return PluInfo;
            }

            int i, size;
            string errorCode = "";
            size = 0;
            // The start position used for the text and the data position used for the 'E' test
            // come from two separate RecvHandler calls on the same bytes.
            i = RecvHandler.GetStartPosition(btRecvBuffer, nRecvSize);
            while (i + size < nRecvSize && btRecvBuffer[i + size] != LF)
            {
                errorCode += (char)btRecvBuffer[i + size];
                size++;
            }

            i = RecvHandler.GetDataPosition(btRecvBuffer, nRecvSize);
            // When the data position is at or past nRecvSize, nothing is set: the Plu keeps its
            // default values and nResult is left as passed in.
            if (i < nRecvSize)
            {
                if (btRecvBuffer[i] != 'E')
                {
                    // These 1 values only mark a reply without 'E'; none of them is read from the
                    // reply bytes.
                    PluInfo.nDepart = 1;
                    PluInfo.nNo = 1;
                    PluInfo.nPLU = 1;
                    PluInfo.nPLUType = 1;
                    PluInfo.nUnitPrice = 1;
                    PluInfo.strName1 = errorCode;
                }
                else
                {
                    PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                    PluInfo.nDepart = 0;
                    PluInfo.nPLU = 0;
                }
                nResult = RESULT_SUCCESS;
            }

            return PluInfo;
        }
        /// <summary>
        /// Parses the scale's answer to a read request into a Plu. It walks the reply once with
        /// index i and stage counter n: stage 0 waits for 'A' and the PLU, stage 1 for 'L' and a
        /// length, stage 2 for "N=" and a count, and stage 3 for repeated "F=" field entries that
        /// are passed to SetField. y records whether stage 3 has just seen an 'F'.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Plu PluInfo = new Zaldetor.Scale.Data.Structure.Plu();
            byte[] btData = null;
            byte[] btTmpLen = new byte[2];
            byte[] btTmpLen2 = new byte[4];
            #region Variable
            string strTemp = "";
            string strVer = "";
            #endregion

            if (scaleConnect.GetKind() == KIND_ETHERNET)
            {
                strVer = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();

            }
            else if (scaleConnect.GetKind() == KIND_SERIAL)
            {
                strVer = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();

            }

            #region Variable
            int i = 0;
            int k;
            int l;
            int n = 0;
            int m = 0;

            Zaldetor.VERSION.GetNation(strVer);
            Zaldetor.VERSION.GetIntDataVer(strVer);
            Zaldetor.VERSION.GetIntMainVer(strVer);

            int y = 0;
            #endregion

            // The first byte is read before any size check, so the buffer must be non-null and
            // non-empty. A reply that does not start with 'W' leaves department and PLU at 0 and
            // ends as the W02:E97 error.
            if (btRecvBuffer[i] == CMD_START_CHAR)
            {
                // i is advanced at the top of every pass, so the loop stops while i + 1 is still
                // a received index.
                while (i + 1 < nRecvSize)
                {
                    i++;

                    // Stages are tested one after another in the same pass, so a stage can begin
                    // on the byte where the previous one stopped. Bytes that match no stage are
                    // passed over by the next i++.
                    if (n == 0 && btRecvBuffer[i] == 'A')
                    {
                        // The PLU is five hex digits after 'A'; for example "0007B" gives 123.
                        i++;
                        btData = new byte[5];
                        Buffer.BlockCopy(btRecvBuffer, i, btData, 0, 5);
                        strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btData);
                        PluInfo.nPLU = Convert.ToUInt32(strTemp, 16);
                        i += 5;
                        y = 0;
                        n++;

                    }

                    if (n == 1 && btRecvBuffer[i] == 'L')
                    {
                        // The four hex digits after 'L' are skipped by moving i past them.
                        // Convert.ToInt32 with base 16 still requires them to be hex digits and
                        // throws FormatException otherwise.
                        i++;
                        Array.Clear(btTmpLen2, 0, btTmpLen2.Length);
                        Buffer.BlockCopy(btRecvBuffer, i, btTmpLen2, 0, 4);
                        strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTmpLen2);
                        Convert.ToInt32(strTemp, 16);
                        i += 4;
                        y = 0;
                        n++;
                    }

                    // k is the four hex digits after "N=". A value of 0 ends parsing with
                    // "R02:E99" and 65535 ("FFFF") ends it with "R02:E95", both leaving PLU 0. The
                    // break leaves the while loop, not only the if, and n has already reached 3.
                    if (n == 2 && btRecvBuffer[i] == 'N' && btRecvBuffer[i + 1] == '=')
                    {
                        i += 2;
                        Array.Clear(btTmpLen2, 0, btTmpLen2.Length);
                        Buffer.BlockCopy(btRecvBuffer, i, btTmpLen2, 0, 4);
                        strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTmpLen2);
                        k = Convert.ToInt32(strTemp, 16);

                        i += 4;
                        y = 0;
                        n++;
                        if (k == 0)
                        {
                            PluInfo.nPLU = 0;
                            PluInfo.strName1 = "R02:E99";
                            break;
                        }
                        else if (k == 65535)
                        {
                            PluInfo.nPLU = 0;
                            PluInfo.strName1 = "R02:E95";
                            break;
                        }

                    }

                    // In stage 3, a pass with y equal to 0 only looks for 'F'. The loop's i++ then
                    // moves to the byte after it, and the pass with y equal to 1 reads the whole
                    // entry from there.
                    if (n == 3)
                    {
                        if (y == 0)
                        {
                            if (btRecvBuffer[i] == 'F')
                            {
                                y++;
                            }
                        }
                        else if (y == 1)
                        {
                            // Worked example for the entry "F=06.4C,04:" followed by four value
                            // bytes. i is on '=', and i++ lands on "06", so k is 6. i += 3 passes
                            // "06." to reach "4C", so l is 0x4C. Another i += 3 passes "4C," to
                            // the length "04", and a final i += 3 passes "04:" to the first value
                            // byte.
                            i++;
                            Array.Clear(btTmpLen, 0, btTmpLen.Length);
                            Buffer.BlockCopy(btRecvBuffer, i, btTmpLen, 0, 2);
                            strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTmpLen);
                            k = Convert.ToInt32(strTemp, 16);


                            i += 3;
                            Array.Clear(btTmpLen, 0, btTmpLen.Length);
                            Buffer.BlockCopy(btRecvBuffer, i, btTmpLen, 0, 2);
                            strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTmpLen);
                            l = Convert.ToInt32(strTemp, 16);
                            i += 3;
                            // 0x63 is field id 99. Its length is read as four hex digits followed
                            // by one separator (i += 5) instead of two digits and a separator (i
                            // += 3).
                            if (k != 0x63)
                            {
                                Array.Clear(btTmpLen, 0, btTmpLen.Length);
                                Buffer.BlockCopy(btRecvBuffer, i, btTmpLen, 0, 2);
                                strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTmpLen);
                                m = Convert.ToInt32(strTemp, 16);
                                i += 3;
                            }
                            else
                            {
                                Array.Clear(btTmpLen2, 0, btTmpLen2.Length);
                                Buffer.BlockCopy(btRecvBuffer, i, btTmpLen2, 0, 4);
                                strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTmpLen2);
                                m = Convert.ToInt32(strTemp, 16);
                                i += 5;
                            }
                            // m value bytes are copied starting at i; when the array ends before i
                            // + m, BlockCopy throws ArgumentException.
                            btData = new byte[m];

                            Buffer.BlockCopy(btRecvBuffer, i, btData, 0, m);
                            // A zero-length field is not passed to SetField, so its Plu property
                            // keeps its default value.
                            if (m > 0)
                            {
                                this.SetField(Zaldetor.VERSION.GetNation(strVer), k, l, m, btData, ref PluInfo);
                                i += m;
                            }
                            // Stepping back one byte cancels the i++ at the top of the next pass,
                            // so that pass starts exactly on the byte after the value, whether m
                            // was 0 or not.
                            i -= 1;
                            y = 0;
                        }
                    }//check:data
                }//end-while
            }
            else
            {
                PluInfo.nDepart = 0;
                PluInfo.nPLU = 0;
            }

            // A PLU from 1 to 999999 counts as success. Five hex digits can reach 0xFFFFF, which
            // is 1048575, so "FFFFF" falls outside the range and is reported as the W02:E97 error.
            if ((PluInfo.nPLU > 0 && PluInfo.nPLU <= 999999))
            {
                nResult = RESULT_SUCCESS;
            }
            else
            {
                // A PLU of 0 after reaching stage 3 keeps whatever strName1 already holds, such as
                // the R02 texts set above, and returns RESULT_FAIL.
                if (PluInfo.nPLU == 0 && n == 3)
                {
                    nResult = RESULT_FAIL;
                }
                else
                {
                    PluInfo.nPLU = 0;
                    PluInfo.strName1 = string.Format("W02:E{0:D2}", Math.Abs(ERROR_RESPONSE));
                    nResult = RESULT_FAIL;
                }
            }

            return PluInfo;
        }
        /// <summary>
        /// Stores one parsed field value into the matching Plu property by field id. Numeric ids go
        /// through LibConfig.GetInteager with the type code and size from the entry header and are
        /// then cast to the property's width. Text ids are decoded by GetStringOfBuffer from the
        /// raw bytes alone. Ids with no case, such as 2 or 101, are ignored.
        /// </summary>
        private int SetField(int nCountry, int nId, int nType, int nSize, byte[] btValue, ref Zaldetor.Scale.Data.Structure.Plu clResult)
        {
            int nResult = RESULT_FAIL;
            switch (nId)
            {
                #region Case 1 : nDept
                case 1:
                    // The department arrives as field 1 in the entry list, so it is set here; the
                    // reply header before the entries carries only the PLU.
                    clResult.nDepart = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);

                    break;
                #endregion
                #region Case 3 : Prefix
                case 3:
                    // For nation COUNTRY_KOREA_UK_FRANCE the prefix is a number turned into
                    // decimal text, so a value of 12 gives "12". That is the same form
                    // Make4Download parses back with Convert.ToInt16.
                    if (nCountry == COUNTRY_KOREA_UK_FRANCE)
                    {
                        clResult.strPrefix = String.Format("{0:D}", Zaldetor.LibConfig.GetInteager(nType, nSize, btValue));
                    }
                    else
                    {
                        // For other nations the prefix keeps the raw value bytes as text.
                        clResult.strPrefix = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    }
                    break;
                #endregion
                #region Case 4 : PLU Type
                case 4:
                    clResult.nPLUType = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 5 : WeightUnit
                case 5:
                    clResult.nWeightUnit = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 6 : Unit Price
                case 6:
                    clResult.nUnitPrice = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 8 : TaxNo
                case 8:
                    clResult.nTaxNo = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 9 : ClassNo
                case 9:
                    clResult.nGroup = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 10 : PLU Name1
                case 10:
                    clResult.strName1 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 11 : ItemCode
                case 11:
                    clResult.nItemCode = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 12 : TareNo
                case 12:
                    clResult.nTareNo = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 13 : Tare
                case 13:
                    clResult.nTare = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 14 : Pieces
                case 14:
                    clResult.nPieces = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 15 : QuatSymbol
                case 15:
                    clResult.nQuatSymbol = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 16 : SellDate
                case 16:
                    clResult.nSellDate = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 17 : SellTime
                case 17:
                    // GetInteager takes the size from the entry, so both the one-byte and the
                    // two-byte forms that Make4Download can write for field 17 arrive here as a
                    // ushort.
                    clResult.nSellTime = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 18 : PackDate
                case 18:
                    clResult.nPackDate = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 19 : PackTime
                case 19:
                    clResult.nPackTime = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 20 : Produce Date
                case 20:
                    clResult.nProduceDate = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 22 : Cooking Date
                case 22:
                    clResult.nCookDate = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 23 : Tare Limit
                case 23:
                    clResult.nTareLimit = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 24 : Per/Tare
                case 24:
                    clResult.nPerTare = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 25 : Ingredient
                case 25:
                    clResult.nIngredient = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 26 : PriceType
                case 26:
                    clResult.nPriceType = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 30
                case 30:
                    clResult.strName2 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region 31
                case 31:
                    clResult.strName3 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 35 : Traceability
                case 35:
                    clResult.nTraceability = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 36 : Picture
                case 36:
                    clResult.nPicture = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 39
                case 39:
                    clResult.nNameFontSize1 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 40
                case 40:
                    clResult.nNameFontSize2 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 41
                case 41:
                    clResult.nNameFontSize3 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 42
                case 42:
                    clResult.nNameFontSize4 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 43
                case 43:
                    clResult.nNameFontSize5 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 44
                case 44:
                    clResult.nNameFontSize6 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 45
                case 45:
                    clResult.nNameFontSize7 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region 46
                case 46:
                    clResult.nNameFontSize8 = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion

                #region Case 49 : Barcode Ex
                case 49:
                    clResult.strBarcodeEx = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 50 : Bonus
                case 50:
                    clResult.nBonus = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 51 : nTraceItemFlag
                case 51:
                    clResult.nTraceItemFlag = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 55 : Origin
                case 55:
                    clResult.nOrigin = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 60 : nLinkPLUCount
                case 60:
                    clResult.nLinkPLUCount = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 61 : nLinkPLUDept1
                case 61:
                    clResult.nLinkPLUDept1 = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 62 : nLinkPLUDept2
                case 62:
                    clResult.nLinkPLUDept2 = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 64 : nCouplePLUDept
                case 64:
                    clResult.nCouplePLUDept = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 65 : nLinkPLUNo1
                case 65:
                    clResult.nLinkPLUNo1 = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 66 : nLinkPLUNo2
                case 66:
                    clResult.nLinkPLUNo2 = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 68 : nCouplePLUNo
                case 68:
                    clResult.nCouplePLUNo = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 69 : nRefPLUNo
                case 69:
                    clResult.nRefPLUNo = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 70 : Nutrifact
                case 70:
                    clResult.nNutrifact = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 71 : _RefPLUDept
                case 71:
                    clResult.nRefPLUDept = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 76 : nSellByDateFlag
                case 76:
                    clResult.nSellByDateFlag = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 77 : nSellByTimeFlag
                case 77:
                    clResult.nSellByTimeFlag = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 78 : nPackedDateFlag
                case 78:
                    clResult.nPackedDateFlag = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 79 : nPackedTimeFlag
                case 79:
                    clResult.nPackedTimeFlag = (byte)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 80 : Label1
                case 80:
                    clResult.nLabel1 = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 81 : Label2
                case 81:
                    clResult.nLabel2 = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 85 : Barcode1
                case 85:
                    clResult.nBarcode1 = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 86 : Barcode2
                case 86:
                    clResult.nBarcode2 = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 90 : nSaleMSG
                case 90:
                    clResult.nSaleMSG = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 91 : nSpecialPrice
                case 91:
                    clResult.nSpecialPrice = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                #region Case 92 : PLU Name4
                case 92:
                    clResult.strName4 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 93 : PLU Name5
                case 93:
                    clResult.strName5 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 94 : PLU Name6
                case 94:
                    clResult.strName6 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 95 : PLU Name7
                case 95:
                    clResult.strName7 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 96 : PLU Name8
                case 96:
                    clResult.strName8 = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 99 : Direct_Ingredient
                case 99:
                    // Field 99 is the entry whose length Interprete4Upload reads as four hex
                    // digits, so it can exceed 255 bytes.
                    clResult.strDirectIngredient = Zaldetor.Scale.Language.GetStringOfBuffer(btValue);
                    break;
                #endregion
                #region Case 100 : FixWeight
                case 100:
                    clResult.nFixWeight = (uint)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;
                #endregion
                // Ids with no case fall through here without error, so a reply carrying other
                // field ids still parses; those values are simply not stored.
                default:
                    break;
            }
            // Set after the switch without any condition, so every call returns RESULT_SUCCESS.
            nResult = RESULT_SUCCESS;
            return nResult;
        }
    }
}
