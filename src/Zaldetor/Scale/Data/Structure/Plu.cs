/*
 * A plain PLU record with no logic of its own; a caller fills it to build a packet, and a parsed
 * reply comes back as one.
 */
namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// One price look-up item; the types follow the casts of Plu.SetField.
    /// </summary>
    public class Plu : Zaldetor.Scale.Data.IData
    {
        public uint nNo;
        /// <summary>
        /// Together with nDepart it names the PLU in packet headers, where 123 appears as hex 7B,
        /// as in W02A0007B,01 for department 1.
        /// </summary>
        public uint nPLU;
        /// <summary>
        /// Zero is refused on write, which gives null and the result -1003.
        /// </summary>
        public ushort nDepart;
        /// <summary>
        /// Read as text or as a number depending on the nation part of the version: the bytes AB
        /// give "AB" or "16961" (0x4241).
        /// </summary>
        public string strPrefix;
        public byte nPLUType;
        public byte nWeightUnit;
        /// <summary>
        /// Sent as four little-endian bytes, so 1500 goes out as DC 05 00 00.
        /// </summary>
        public uint nUnitPrice;
        public ushort nTaxNo;
        public ushort nGroup;
        /// <summary>
        /// Cut to 54 bytes on write.
        /// </summary>
        public string strName1;
        public uint nItemCode;
        public ushort nTareNo;
        public uint nTare;
        public ushort nPieces;
        public byte nQuatSymbol;
        public uint nSellDate;
        public ushort nSellTime;
        public ushort nPackDate;
        public ushort nPackTime;
        public ushort nProduceDate;
        public ushort nCookDate;
        public uint nTareLimit;
        public uint nPerTare;
        public ushort nIngredient;
        public byte nPriceType;
        public string strName2;
        public string strName3;
        public ushort nTraceability;
        public ushort nPicture;
        public byte nNameFontSize1;
        public byte nNameFontSize2;
        public byte nNameFontSize3;
        public byte nNameFontSize4;
        public byte nNameFontSize5;
        public byte nNameFontSize6;
        public byte nNameFontSize7;
        public byte nNameFontSize8;
        public string strBarcodeEx;
        public ushort nBonus;
        public byte nTraceItemFlag;
        public ushort nOrigin;
        public ushort nLinkPLUCount;
        public ushort nLinkPLUDept1;
        public ushort nLinkPLUDept2;
        public ushort nCouplePLUDept;
        public uint nLinkPLUNo1;
        public uint nLinkPLUNo2;
        public uint nCouplePLUNo;
        public uint nRefPLUNo;
        public ushort nNutrifact;
        public ushort nRefPLUDept;
        public byte nSellByDateFlag;
        public byte nSellByTimeFlag;
        public byte nPackedDateFlag;
        public byte nPackedTimeFlag;
        public ushort nLabel1;
        public ushort nLabel2;
        public ushort nBarcode1;
        public ushort nBarcode2;
        public ushort nSaleMSG;
        public uint nSpecialPrice;
        public string strName4;
        public string strName5;
        public string strName6;
        public string strName7;
        public string strName8;
        public string strDirectIngredient;
        public uint nFixWeight;
        public string strPictureFile;
    }
}
