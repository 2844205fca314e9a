namespace BEMSDataGateway
{
    // Constructed by My_DB_DML and Expression_Process; no member of it is used.
    class ReturnValue
    {
    }
}
