namespace Zaldetor
{
    /// <summary>
    /// The state of one scale connection that the interpreters read and advance. No socket or
    /// port is opened: moving the bytes is the caller's part.
    /// </summary>
    public abstract class Connection : IConnect
    {
        public byte[] m_arrRecvBuffer = new byte[4096];

        public int WorkData { get; set; }
        public int WorkType { get; set; }
        public int SendCountInOneData { get; set; }
        public int RecvCountInOneData { get; set; }
        public int RecvDataSize { get; set; }
        public Zaldetor.ScaleInfo ScaleInfo { get; set; }

        public abstract int GetKind();
    }
}
