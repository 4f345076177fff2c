/*
 * Builds the byte commands that write, read and delete numbered ingredient text records on a CL5k2
 * scale, and turns the scale's replies back into Ingredient records. MakePacket and RecvPacket
 * pick a builder or parser from the connection's WorkType, so the same work type must be set when
 * a command is built and when its reply is parsed. Long text moves in chunks. Make4Download picks
 * its slice from the connection's SendCountInOneData. Interprete4Upload appends each received
 * chunk to the connection's m_arrRecvBuffer and advances RecvDataSize and RecvCountInOneData, and
 * Make4Upload puts that count into the next read request. Success is reported through nResult and
 * a positive nNo on the returned record.
 */
using System;
using System.Linq;
using Zaldetor;
using CL5k2_Definition;
using Zaldetor.Scale.Data.Structure;

namespace Cl5k2
{
    class Ingredient
    {
        /// <summary>
        /// Its absolute value, 97, forms the E97 suffix of the error text put in strName when a
        /// reply is missing or rejected, giving for example "W30F01:E97".
        /// </summary>
        private const int RESULT_RECV_IS_NULL = -97;

        private int UserLevel;
        public Ingredient(int nUserLevel)
        {
            this.UserLevel = nUserLevel;
        }

        /// <summary>
        /// Picks the builder from the connection's WorkType. The download builder may be called
        /// several times for one long text, once per chunk, while the other builders each produce a
        /// single command line.
        /// </summary>
        public byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btSendBuffer = null;

            int nWorkType = 0;
            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                nWorkType = ((Zaldetor.Ethernet.Client)scaleConnect).WorkType;
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                nWorkType = ((Zaldetor.Serial.Port)scaleConnect).WorkType;
            }
            // A connection that is neither an Ethernet client nor a serial port leaves nWorkType
            // at 0, which falls to the default case and returns null with nResult unchanged.
            switch (nWorkType)
            {
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD:
                    btSendBuffer = Make4Download(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD:
                    btSendBuffer = Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOADONE:
                    btSendBuffer = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE:
                    btSendBuffer = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETEONE:
                    btSendBuffer = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                default:
                    break;
            }

            return btSendBuffer;
        }

        /// <summary>
        /// Parses a reply with the parser paired to the current WorkType. Download and delete-one
        /// replies share Interprete4Download, so a delete-one error reads W30F01:E97. Upload and
        /// upload-one share Interprete4Upload, and delete uses Interprete4Delete. An unmatched work
        /// type returns null and leaves nResult as the caller set it.
        /// </summary>
        public Zaldetor.Scale.Data.IData RecvPacket(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.IData recvData = null;
            int nWorkType = 0;
            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                nWorkType = ((Zaldetor.Ethernet.Client)scaleConnect).WorkType;
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                nWorkType = ((Zaldetor.Serial.Port)scaleConnect).WorkType;
            }
            switch (nWorkType)
            {
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD:
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETEONE:
                    recvData = Interprete4Download(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD:
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOADONE:
                    recvData = Interprete4Upload(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;
                case (int)CL5k2_Definition.CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE:
                    recvData = Interprete4Delete(nLanguage, scaleConnect, btRecvBuffer, nRecvSize, ref nResult);
                    break;
                default:
                    break;
            }

            return recvData;
        }

        /// <summary>
        /// Builds one chunk of a write command. It is the header W30F01,&lt;record number, 4 hex
        /// digits&gt;L&lt;body length, 3 hex digits&gt;:, then the body D=&lt;chunk length, 2 hex
        /// digits&gt;.&lt;chunk bytes&gt;, then one BCC byte computed over the body. The chunk is
        /// the SendCountInOneData-th slice of nSizeOfSend bytes of the encoded text; this method
        /// reads that counter but never changes it.
        /// </summary>
        public byte[] Make4Download(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btTempBuffer = null;
            byte[] btInfo = null; // "W30F01,0001L%03X:D= <data> (<data 길이>)"
            byte[] btData = null; // <data>
            // Holds the body and its BCC, so a chunk plus its "D=XX." prefix and the BCC byte must
            // fit in these 4096 bytes.
            byte[] btSendData = new byte[4096];

            string strTemp = "";
            int nScaleModel = 0;
            int nSendCountInOneData = 0;
            string strSoftwareVersion = "";

            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                // Model and version come from the scale info of the concrete connection; any other
                // connection kind leaves model 0 and an empty version.
                nScaleModel = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                nSendCountInOneData = ((Zaldetor.Ethernet.Client)scaleConnect).SendCountInOneData;
                strSoftwareVersion = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                nScaleModel = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                nSendCountInOneData = ((Zaldetor.Serial.Port)scaleConnect).SendCountInOneData;
                strSoftwareVersion = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();
            }

            int nSendSize = 0;
            int nSendLength = 0;
            int nLeftLength = 0;
            int nTotalLength = 0;
            // Chunk size for this scale model; every chunk except the last is exactly this long.
            int nSizeOfSend = Zaldetor.Scale.Model.GetIngredientSendSize(nScaleModel);
            int nDataVer = Zaldetor.VERSION.GetIntDataVer(strSoftwareVersion);
            Zaldetor.VERSION.GetStrFwVer(strSoftwareVersion);

            Zaldetor.Scale.Data.Structure.Ingredient data = (Zaldetor.Scale.Data.Structure.Ingredient)sendData;
            // Record numbers start at 1; 0 or less fails with a null buffer before anything is
            // encoded.
            if (data.nNo < 1)
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND_FAIL;
                return btTempBuffer;
            }

            // A null or empty name skips the body. The command is then just the header with length
            // 000 plus the BCC of zero bytes, and because nLeftLength stays 0, nResult becomes
            // NORMAL_SEND.
            if (!string.IsNullOrEmpty(data.strName))
            {
                if (data.strName.Contains("{{NEW_PAGE}}"))
                {
                    // Each page is encoded separately, and the pages are joined by one 0x0C byte;
                    // "A{{NEW_PAGE}}B" becomes the bytes of A, 0x0C, then the bytes of B. Empty
                    // pieces are dropped, so adjacent markers do not produce blank pages.
                    string[] rows = data.strName.Split(new[] { "{{NEW_PAGE}}" }, StringSplitOptions.RemoveEmptyEntries);
                    int contentBufferSize = 0;

                    foreach (string row in rows)
                    {
                        contentBufferSize += Zaldetor.Scale.Language.GetBufferAsCodePage(row, nLanguage).Length;
                    }

                    contentBufferSize += rows.Length - 1;  // for line-break
                    btData = new byte[contentBufferSize];

                    int nLeftSize = 0;
                    for (int i = 0; i < rows.Length; i++)
                    {
                        byte[] rowBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(rows[i], nLanguage);
                        Buffer.BlockCopy(rowBuffer, 0, btData, nLeftSize, rowBuffer.Length);
                        nLeftSize += rowBuffer.Length;

                        // No separator follows the last page, which matches the rows.Length - 1
                        // bytes reserved above.
                        if (i + 1 < rows.Length)
                            btData[nLeftSize++] = 0x0C;  // form-feed (new-page);
                    }
                }
                else
                {
                    btData = Zaldetor.Scale.Language.GetBufferAsCodePage(data.strName, nLanguage);
                }

                nSendSize = btData.Length; // encode 된 이후의 데이터 크기
                // Counts the bytes not yet sent, from the start of the current chunk. If
                // nSizeOfSend were 200 and the text 450 bytes, SendCountInOneData 0 gives 450 left
                // and sends 200 bytes. Count 1 gives 250 left and again sends 200. Count 2 gives
                // 50 left and sends the last 50.
                nLeftLength = nSendSize - (nSendCountInOneData * nSizeOfSend);
                if (nLeftLength > nSizeOfSend)
                {
                    nSendLength = nSizeOfSend;
                }
                else
                {
                    nSendLength = nLeftLength;
                }

                // The chunk length is written as at least two hex digits, so a 200-byte chunk
                // gives "D=C8.".
                strTemp = string.Format("D={0:X2}.", nSendLength);
                btTempBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
                Buffer.BlockCopy(btTempBuffer, 0, btSendData, nTotalLength, btTempBuffer.Length);
                nTotalLength += btTempBuffer.Length;

                // Copies the chunk from its offset in the encoded text, which is the chunk count
                // times nSizeOfSend.
                Buffer.BlockCopy(btData, nSendCountInOneData * nSizeOfSend, btSendData, nTotalLength, nSendLength);
                nTotalLength += nSendLength;

            }

            // The BCC covers only the body built so far, and this pre-BCC length is what the
            // header's L field reports.
            nSendSize = nTotalLength;
            btSendData[nTotalLength] = Zaldetor.CHECKSUM.GetBcc(btSendData, 0, nSendSize);
            nTotalLength++;

            // nSendSize here still excludes the BCC byte. Record 10 with a 205-byte body ("D=C8."
            // plus 200 bytes) gives "W30F01,000AL0CD:".
            strTemp = string.Format("W30F01,{0:X4}L{1:X3}:", data.nNo, nSendSize);

            // From here nSendSize counts the body plus the BCC, which is what gets copied after
            // the header.
            nSendSize = nTotalLength;
            nTotalLength = 0;

            btTempBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);
            if (btInfo == null)
            {
                btInfo = new byte[nSendSize + btTempBuffer.Length];
            }
            Buffer.BlockCopy(btTempBuffer, 0, btInfo, nTotalLength, btTempBuffer.Length);
            nTotalLength += btTempBuffer.Length;
            Buffer.BlockCopy(btSendData, 0, btInfo, nTotalLength, nSendSize);
            nTotalLength += nSendSize;

            // More chunks remain only when the text left exceeded one chunk. With exactly 200 left
            // and a chunk size of 200, this is the last send; CONTINUE tells the caller to build
            // again for the next slice.
            if(nLeftLength > nSizeOfSend)
            {
                 nResult = (int)CL5k2_RESULT.CL5k2_RESULT_CONTINUE_SC_BUFFER_BC_4KB;
            }
            else
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND;
            }


            return btInfo;
        }

        /// <summary>
        /// Builds the read request R31F01,&lt;record number, 4 hex digits&gt;&lt;chunk index, 2 hex
        /// digits&gt;, ended by a line feed. The chunk index is the connection's
        /// RecvCountInOneData, which Interprete4Upload raises after each stored chunk, so repeating
        /// this call after a CONTINUE result asks for the next piece. Record 5 with two chunks
        /// already received gives "R31F01,000502\n".
        /// </summary>
        public byte[] Make4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btTempBuffer = null;
            byte[] btInfo = null; // "R31F01,%04X%02X" = <file no><recv count>

            string strTemp = "";
            int nScaleModel = 0;
            int nRecvCountInOneData = 0;
            string strSoftwareVersion = "";

            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                nScaleModel = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                nRecvCountInOneData = ((Zaldetor.Ethernet.Client)scaleConnect).RecvCountInOneData;
                strSoftwareVersion = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                nScaleModel = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                nRecvCountInOneData = ((Zaldetor.Serial.Port)scaleConnect).RecvCountInOneData;
                strSoftwareVersion = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();
            }

            int nSendSize = 0;
            int nTotalLength = 0;
            int nNation = Zaldetor.VERSION.GetNation(strSoftwareVersion);
            int nDataVer = Zaldetor.VERSION.GetIntDataVer(strSoftwareVersion);
            int nMainVer = Zaldetor.VERSION.GetIntMainVer(strSoftwareVersion);

            Zaldetor.Scale.Data.Structure.Ingredient data = (Zaldetor.Scale.Data.Structure.Ingredient)sendData;
            // Invalid record numbers fail with a null buffer, as in Make4Download.
            if (data.nNo < 1)
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND_FAIL;
                return btInfo;
            }

            strTemp = string.Format("R31F01,{0:X4}{1:X2}", data.nNo, nRecvCountInOneData);
            btTempBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);

            nSendSize = btTempBuffer.Length + 1; // +1 for '\n'
            btInfo = new byte[nSendSize];
            Buffer.BlockCopy(btTempBuffer, 0, btInfo, nTotalLength, btTempBuffer.Length);
            btInfo[btTempBuffer.Length] = 0x0a;

            if (btInfo.Length > 0)
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND;
            }
            else
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_UNKNOWN;
            }


            return btInfo;
        }

        public byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            // An ingredient text is addressed only by its number, so reading one is Make4Upload.
            return Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
        }

        /// <summary>
        /// Builds the delete command C41F31,01&lt;record number, 4 hex digits&gt; plus a line feed,
        /// so record 18 gives "C41F31,010012\n". Its reply is parsed by Interprete4Delete.
        /// </summary>
        public byte[] Make4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btTempBuffer = null;
            byte[] btInfo = null; // "C41F31,01%04X" = <file no>

            string strTemp = "";
            string strSoftwareVersion = "";

            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetModel();
                strSoftwareVersion = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetModel();
                strSoftwareVersion = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();
            }
            

            int nSendSize = 0;
            int nTotalLength = 0;
            int nNation = Zaldetor.VERSION.GetNation(strSoftwareVersion);
            int nDataVer = Zaldetor.VERSION.GetIntDataVer(strSoftwareVersion);
            int nMainVer = Zaldetor.VERSION.GetIntMainVer(strSoftwareVersion);


            Zaldetor.Scale.Data.Structure.Ingredient data = (Zaldetor.Scale.Data.Structure.Ingredient)sendData;
            if (data.nNo < 1)
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND_FAIL;
                return btInfo;
            }
            strTemp = string.Format("C41F31,01{0:X4}", data.nNo);
            btTempBuffer = Zaldetor.Scale.Language.GetBufferAsCodePage(strTemp, nLanguage);

            nSendSize = btTempBuffer.Length + 1; // +1 for '\n'
            btInfo = new byte[nSendSize];
            Buffer.BlockCopy(btTempBuffer, 0, btInfo, nTotalLength, btTempBuffer.Length);
            btInfo[btTempBuffer.Length] = 0x0a;

            if (btInfo.Length > 0)
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND;
            }
            else
            {
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_UNKNOWN;
            }


            return btInfo;
        }

        public byte[] Make4DeleteOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            // Make4Delete already deletes one record by its number.
            return Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
        }


        /// <summary>
        /// Checks the scale's acknowledgement to a write or delete-one command. The text from just
        /// after the first '?'…'.' pair up to the line feed becomes strName, and the byte after the
        /// next ':' decides the outcome: 'E' means an error, anything else means success with nNo
        /// set to 1. A null or empty buffer returns before nResult is touched.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4Download(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Ingredient data = new Zaldetor.Scale.Data.Structure.Ingredient();

            if (btRecvBuffer == null || nRecvSize == 0)
            {
                data.strName = string.Format("W30F01:E{0:D2}", Math.Abs(RESULT_RECV_IS_NULL));
                data.nNo = 0;
                return data;
            }

            string strTemp = "";
            int nDataPosition = 0;
            // When no '?'…'.' pair exists, GetStartPosition returns 0 and copying starts at the
            // first byte.
            for (int i = 0, nStartPosition = RecvHandler.GetStartPosition(btRecvBuffer, nRecvSize); i + nStartPosition < nRecvSize && btRecvBuffer[i + nStartPosition] != '\n'; i++)
            {
                strTemp += (char)btRecvBuffer[i + nStartPosition];
            }

            nDataPosition = RecvHandler.GetDataPosition(btRecvBuffer, nRecvSize);
            // When no ':' is found, GetDataPosition returns 0, so the test falls on the first
            // received byte. A ':' as the last byte yields nRecvSize, which skips the test and
            // leaves nResult unchanged.
            if (nDataPosition < nRecvSize)
            {
                if (btRecvBuffer[nDataPosition] != 'E')
                {
                    data.nNo = 1;
                    data.strName = strTemp;
                }
                else
                {
                    data.strName = string.Format("W30F01:E{0:D2}", Math.Abs(RESULT_RECV_IS_NULL));
                    data.nNo = 0;
                }
                // This is set for both outcomes, so callers must read nNo to tell success from an
                // 'E' reply.
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_INTERPRETE_PROCESS_SUCCESS;
            }
            return data;
        }

        /// <summary>
        /// Parses a read reply made of one or more blocks, each starting with 'W'. A block holds
        /// the hex record number between ',' and 'L', a hex length between 'L' and ':', an X= field
        /// of two hex digits, and a D= field giving the chunk length in two hex digits followed by
        /// the chunk bytes. Each chunk is appended to the connection's m_arrRecvBuffer at
        /// RecvDataSize. Nothing here resets that buffer, so pieces build up across calls until the
        /// text is complete.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Ingredient data = new Zaldetor.Scale.Data.Structure.Ingredient();
            byte[] btTempData = null;
            string strTemp = "";
            string strSoftwareVersion = "";

            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
            {
                strSoftwareVersion = ((Zaldetor.Ethernet.Client)scaleConnect).ScaleInfo.GetVersion();
            }
            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
            {
                strSoftwareVersion = ((Zaldetor.Serial.Port)scaleConnect).ScaleInfo.GetVersion();
            }
            
            int nSkipSize = 0;              // page or byte 단위 증가 단위
            int nCurPosition = 0;           // 데이터 전체 길이, Position
            int nRightLength = 0;           // field의 Right Length
            int nSendSize = 0;              // Data Length 단위
            int nDataLength = 0;
            // Parse state: 0 reads the record number, 1 the length field, 2 waits for X=, 3 waits
            // for D= and the data, and 4 follows a block's data.
            int nStep = 0;
            int nNation = Zaldetor.VERSION.GetNation(strSoftwareVersion);
            int nDataVer = Zaldetor.VERSION.GetIntDataVer(strSoftwareVersion);
            int nMainVer = Zaldetor.VERSION.GetIntMainVer(strSoftwareVersion);

            bool isDataComplete = false;
            // A reply whose first byte is not 'W' is rejected with nNo 0 and the E97 error text.
            if (btRecvBuffer[nCurPosition] == 'W')
            {
                // The index is moved forward before the byte is read, so the leading 'W' is
                // skipped and the loop stops while the next index is still received.
                while (nCurPosition + 1 < nRecvSize)
                {
                    nCurPosition++;
                    if (nStep == 0)
                    {
                        // The comma starts the record number. The index moves past it so the first
                        // digit is collected in this same pass; bytes before the comma are not
                        // collected.
                        if (btRecvBuffer[nCurPosition] == ',')
                        {
                            isDataComplete = true;
                            strTemp = "";
                            nCurPosition++;
                        }else if (btRecvBuffer[nCurPosition] == 'L')
                        {
                            // Reaching 'L' ends the number. The step 1 block below sees the same
                            // 'L' in this pass and starts collecting the length.
                            isDataComplete = false;
                            nStep++;
                        }
                        if (isDataComplete)
                        {
                            strTemp += Convert.ToChar(btRecvBuffer[nCurPosition]);
                        }

                        if (nStep == 1)
                        {
                                // Parses the collected digits as hex, so "000A" gives record 10; a
                                // later block overwrites this value.
                                data.nNo = Convert.ToUInt32(strTemp, 16);
                        }
                    }
                    if (nStep == 1)
                    {
                        if (btRecvBuffer[nCurPosition] == 'L')
                        {
                            isDataComplete = true;
                            strTemp = "";
                            nCurPosition++;
                        }
                        else if (btRecvBuffer[nCurPosition] == ':')
                        {
                            isDataComplete = false;
                            nStep++;
                        }
                        if (isDataComplete)
                        {
                            strTemp += Convert.ToChar(btRecvBuffer[nCurPosition]);
                        }
                        if (nStep == 2)
                        {
                                // The length between 'L' and ':' is parsed as hex, so "0CD" gives
                                // 205.
                                nRightLength = Convert.ToUInt16(strTemp, 16);
                        }
                    }
                    // In the pass that reaches step 2 the index still sits on ':', so 'X=' is
                    // matched in a later pass, and any bytes before it are passed over.
                    if (nStep == 2 && btRecvBuffer[nCurPosition] == 'X' && btRecvBuffer[nCurPosition + 1] == '=')
                    {
                        nSkipSize = 2;
                        nCurPosition += 2;

                        btTempData = new byte[nSkipSize];
                        Buffer.BlockCopy(btRecvBuffer, nCurPosition, btTempData, 0, nSkipSize);
                        strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTempData);
                        // Keeps the X= value; 0xFF here makes the check after the loop treat the
                        // text as complete.
                        nSendSize = Convert.ToUInt16(strTemp, 16);

                        nCurPosition += nSkipSize;
                        nStep++;
                    }
                    if (nStep == 3)
                    {
                        // A ':' between the X= digits and 'D=' is stepped over.
                        if (btRecvBuffer[nCurPosition] == ':')
                        {
                            strTemp = "";
                            nCurPosition++;
                        }
                        if (btRecvBuffer[nCurPosition] == 'D' && btRecvBuffer[nCurPosition + 1] == '=')
                        {
                            nSkipSize = 2;
                            nCurPosition += 2;
                            btTempData = new byte[nSkipSize];
                            Buffer.BlockCopy(btRecvBuffer, nCurPosition, btTempData, 0, nSkipSize);
                            strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(btTempData);
                            // The chunk length is two hex digits. The +3 below skips those digits
                            // and the one byte after them, which the chunk bytes follow.
                            nDataLength = Convert.ToInt32(strTemp, 16);
                            nCurPosition += 3;

                            // Rejects a length that would read past the received bytes or the
                            // array. The resulting nNo 0 leads to the E97 error text after the
                            // loop.
                            if (nDataLength < 0 || nCurPosition > nRecvSize - nDataLength || nCurPosition > btRecvBuffer.Length - nDataLength)
                            {
                                data.nNo = 0;
                                break;
                            }

                            if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
                            {
                                // The target buffer must exist and have room for this chunk after
                                // the RecvDataSize bytes already stored.
                                if (((Zaldetor.Ethernet.Client)scaleConnect).m_arrRecvBuffer == null
                                    || ((Zaldetor.Ethernet.Client)scaleConnect).RecvDataSize < 0
                                    || ((Zaldetor.Ethernet.Client)scaleConnect).RecvDataSize > ((Zaldetor.Ethernet.Client)scaleConnect).m_arrRecvBuffer.Length - nDataLength)
                                {
                                    data.nNo = 0;
                                    break;
                                }
                                // Appends the chunk and advances both counters; RecvCountInOneData
                                // is what Make4Upload sends as the next chunk index.
                                Buffer.BlockCopy(btRecvBuffer, nCurPosition, ((Zaldetor.Ethernet.Client)scaleConnect).m_arrRecvBuffer, ((Zaldetor.Ethernet.Client)scaleConnect).RecvDataSize, nDataLength);
                                ((Zaldetor.Ethernet.Client)scaleConnect).RecvCountInOneData++;
                                ((Zaldetor.Ethernet.Client)scaleConnect).RecvDataSize += nDataLength;
                            }
                            else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
                            {
                                if (((Zaldetor.Serial.Port)scaleConnect).m_arrRecvBuffer == null
                                    || ((Zaldetor.Serial.Port)scaleConnect).RecvDataSize < 0
                                    || ((Zaldetor.Serial.Port)scaleConnect).RecvDataSize > ((Zaldetor.Serial.Port)scaleConnect).m_arrRecvBuffer.Length - nDataLength)
                                {
                                    data.nNo = 0;
                                    break;
                                }
                                Buffer.BlockCopy(btRecvBuffer, nCurPosition, ((Zaldetor.Serial.Port)scaleConnect).m_arrRecvBuffer, ((Zaldetor.Serial.Port)scaleConnect).RecvDataSize, nDataLength);
                                ((Zaldetor.Serial.Port)scaleConnect).RecvCountInOneData++;
                                ((Zaldetor.Serial.Port)scaleConnect).RecvDataSize += nDataLength;
                            }
                            // Moves past the chunk so step 4 looks at the byte right after it.
                            nCurPosition += nDataLength;

                            nStep++;

                        }
                    }

                    // Step 4 passes over any other bytes after the data until it reaches one of
                    // the markers below.
                    if (nStep == 4)
                    {
                        // The end of the received bytes or 'R' ends the parse; another 'W' starts
                        // the next block, and the index is moved back one because the loop moves it
                        // forward again first.
                        if (nCurPosition >= nRecvSize || btRecvBuffer[nCurPosition] == 'R')
                        {
                            break;
                        }
                        if (btRecvBuffer[nCurPosition] == 'W')
                        {
                            nCurPosition--;
                            nStep = 0;

                        }
                    }
                }
            }
            else
            {
                data.nNo = 0;
            }

            // After the loop, nNo holds the number from the last parsed block, or 0 if parsing was
            // rejected.
            if (data.nNo > 0)
            {
                // The text is complete when the X= value is 0xFF or the last chunk was under 512
                // bytes. Then every byte gathered so far, by this call and earlier ones, is
                // decoded into strName.
                if (nSendSize == 0xff || nDataLength < 512)
                {
                    if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_ETHERNET_CLIENT)
                    {
                        // Copies exactly RecvDataSize bytes, the total appended across calls.
                        btTempData = new byte[((Zaldetor.Ethernet.Client)scaleConnect).RecvDataSize];
                        Buffer.BlockCopy(((Zaldetor.Ethernet.Client)scaleConnect).m_arrRecvBuffer, 0, btTempData, 0, btTempData.Length);
                        data.strName = Zaldetor.Scale.Language.GetStringOfBuffer(btTempData);
                    }
                    else if (scaleConnect.GetKind() == (int)ZALDETOR_CONNECT_METHOD.CONNECT_METHOD_SERIALPORT)
                    {
                        btTempData = new byte[((Zaldetor.Serial.Port)scaleConnect).RecvDataSize];
                        Buffer.BlockCopy(((Zaldetor.Serial.Port)scaleConnect).m_arrRecvBuffer, 0, btTempData, 0, btTempData.Length);
                        data.strName = Zaldetor.Scale.Language.GetStringOfBuffer(btTempData);
                    }

                    nResult = (int)CL5k2_RESULT.CL5k2_RESULT_COMPLETE_DATA;
                }
                else
                {
                     // Tells the caller to request the next chunk; the counters updated above make
                     // Make4Upload ask for it.
                     nResult = (int)CL5k2_RESULT.CL5k2_RESULT_CONTINUE_PC_BUFFER_BC_4KB;
                }
            }
            else if (data.nNo <= 0 && nStep == 4)
            {
                // Blocks were parsed through their data, but no positive record number was found,
                // so no error text is set.
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_UNKNOWN;
            }
            else
            {
                // Covers, among others, a first byte other than 'W' and any failed length or
                // buffer check.
                data.nNo = 0;
                data.strName = string.Format("R31F01:E{0:D2}", Math.Abs(RESULT_RECV_IS_NULL));
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_UNKNOWN;
            }

            return data;
        }

        /// <summary>
        /// Performs the same acknowledgement check as Interprete4Download, differing only in the
        /// C41F31,01:E97 error text; it handles replies to Make4Delete.
        /// </summary>
        public Zaldetor.Scale.Data.IData Interprete4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Ingredient data = new Zaldetor.Scale.Data.Structure.Ingredient();
            if (btRecvBuffer == null || nRecvSize == 0)
            {
                data.strName = string.Format("C41F31,01:E{0:D2}", Math.Abs(RESULT_RECV_IS_NULL));
                data.nNo = 0;
                return data;
            }

            string strTemp = "";
            int nDataPosition = 0;
            for (int i = 0, nStartPosition = RecvHandler.GetStartPosition(btRecvBuffer, nRecvSize); i + nStartPosition < nRecvSize && btRecvBuffer[i + nStartPosition] != '\n'; i++)
            {
                strTemp += (char)btRecvBuffer[i + nStartPosition];
            }

            nDataPosition = RecvHandler.GetDataPosition(btRecvBuffer, nRecvSize);
            if (nDataPosition < nRecvSize)
            {
                if (btRecvBuffer[nDataPosition] != 'E')
                {
                    data.nNo = 1;
                    data.strName = strTemp;
                }
                else
                {
                    data.strName = string.Format("C41F31,01:E{0:D2}", Math.Abs(RESULT_RECV_IS_NULL));
                    data.nNo = 0;
                }
                nResult = (int)CL5k2_RESULT.CL5k2_RESULT_INTERPRETE_PROCESS_SUCCESS;
            }
            return data;
        }
    }
}
