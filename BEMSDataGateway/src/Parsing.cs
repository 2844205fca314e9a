namespace BEMSDataGateway
{
    class Parsing
    {
        /// <summary>
        /// The reading-array slot of a quarter, as in My_DB_DML: 15 → 8, 30 → 9, 45 → 10, 0 → 11.
        /// </summary>
        public int Select_MinTime_Data(int NowMin)
        {
            switch (NowMin)
            {
                case 15: return 8;
                case 30: return 9;
                case 45: return 10;
                default: return 11;
            }
        }
    }
}
