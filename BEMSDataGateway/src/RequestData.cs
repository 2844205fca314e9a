/*
 * Holds only an empty ReadData method, which does nothing.
 */
namespace BEMSDataGateway
{
    class RequestData
    {
        public void ReadData()
        {
       
        } 
    }
}
