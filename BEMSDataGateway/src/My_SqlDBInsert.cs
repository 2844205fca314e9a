/*
 * Writes one reading as a row of the 15-minute history table in SQL Server. Insert reloads the
 * connection settings through Readini on every call, opens a fresh connection and runs a
 * parameterized INSERT stamped with the local time. It logs the query text and sets the status box
 * on the open Form1. Any exception is logged in English or Korean, chosen by
 * Form1.Enable_EnglishMode, and makes the call return false. The connection is released in the
 * finally block.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;


namespace BEMSDataGateway
{
    class My_SqlDBInsert
    {
        /// <summary>
        /// Replaced by each call to Insert; the finally block releases the one the current call
        /// opened.
        /// </summary>
        SqlConnection conn;
        /// <summary>
        /// Static, so it is shared by all instances, but each call sets it before returning it.
        /// </summary>
        static bool InsertOK;

        LogFileCreate LFC = new LogFileCreate();
        Readini Ri = new Readini();
        /// <summary>
        /// The open window, so the status shows on it; a hidden one when no window is open.
        /// </summary>
        Form1 SF = Application.OpenForms.OfType<Form1>().FirstOrDefault() ?? new Form1();

        /* -----------------------------------------
         * Function Name : Insert
         * Description   : Insert
         * ----------------------------------------
         */
        public bool Insert(string FacilityTypeId, string FacilityCode, string PropertyId, object Value)
        {
            try
            {
                // Settings are read again on each insert, so edits to them apply to the next row
                // without a restart.
                Ri.ReadData();
                String ConnectionString = "Data Source = " + Ri.UserIP + "," + Ri.UserPort + "; Initial Catalog =" + Ri.UserDB + ";" + "Persist Security Info=True; User ID =" + Ri.UserID + "; Password =" + Ri.UserPW ?? "";
                conn = new SqlConnection(ConnectionString);
                conn.Open();
                // SiteId is always the literal '1'; the other columns come from the parameters
                // below.
                string SQL_Query = @"INSERT INTO BemsMonitoringPointHistory15min(SiteId,FacilityTypeId,FacilityCode,PropertyId,CreatedDateTime,CurrentValue) 
                                VALUES('1',@FacilityTypeId,@FacilityCode,@PropertyId,@CreatedDateTime,@CurrentValue)";

                SqlCommand cmd = new SqlCommand(SQL_Query, conn);
                cmd.Parameters.AddWithValue("@FacilityTypeId", FacilityTypeId ?? "");
                cmd.Parameters.AddWithValue("@FacilityCode", FacilityCode ?? "");
                cmd.Parameters.AddWithValue("@PropertyId", PropertyId ?? "");
                // Sent as text in year-month-day hour:minute:second.millisecond form, from the
                // local clock, not UTC.
                cmd.Parameters.AddWithValue("@CreatedDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                // A null Value becomes an empty string.
                cmd.Parameters.AddWithValue("@CurrentValue", Convert.ToString(Value));
                cmd.ExecuteNonQuery();
                LFC.Log(SQL_Query);
                SF.DBAddressTxt.Text = "연결";
                InsertOK = true;
            }
            catch (Exception ex)
            {
                // Any failure, from reading settings to executing, ends here, is logged and yields
                // false instead of propagating.
                if (Form1.Enable_EnglishMode == true)
                {
                    LFC.Log("[My_SqlDBInsert.cs] Insert Error : " + ex);
                }
                else
                {
                    LFC.Log("[My_SqlDBInsert.cs] Insert 오류 : " + ex);
                }
                SF.DBAddressTxt.Text = "연결오류";
                InsertOK = false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                    conn.Close();
                }
            }
            return InsertOK;
        }
    }
}
