namespace CL5k2_Definition
{
    /// <summary>
    /// A connection's WorkData (which record) and WorkType (which operation); the work values
    /// equal Plu's WORK_* constants.
    /// </summary>
    public enum CL5k2_SC_DATATYPE
    {
        CL5k2_SC_DATATYPE_PLU = 1,
        CL5k2_SC_DATATYPE_INGREDIENT = 2,
        CL5k2_SC_DATATYPE_DOWNLOAD = 1000,
        CL5k2_SC_DATATYPE_UPLOAD = 2000,
        CL5k2_SC_DATATYPE_UPLOADONE = 2001,
        CL5k2_SC_DATATYPE_DELETEONE = 5000,
        CL5k2_SC_DATATYPE_DELETE = 5001,
    }

    public enum CL5k2_RESULT
    {
        CL5k2_RESULT_UNKNOWN = 0,
        CL5k2_RESULT_NORMAL_SEND = 1,
        CL5k2_RESULT_NORMAL_SEND_FAIL = 2,
        CL5k2_RESULT_CONTINUE_SC_BUFFER_BC_4KB = 3,
        CL5k2_RESULT_INTERPRETE_PROCESS_SUCCESS = 4,
        CL5k2_RESULT_COMPLETE_DATA = 5,
        CL5k2_RESULT_CONTINUE_PC_BUFFER_BC_4KB = 6,
    }
}
