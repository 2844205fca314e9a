/*
 * Exports the BemsMonitoringPointConfig table to two CSV files in the current directory.
 * Create_Setting_Point_File passes the first table of a filled DataSet to WriteToStream. That
 * method writes one SettingFile.csv line per row: a dotted key, selected columns, a protocol code
 * derived from three flag columns and a running Tag name. Create_Point_File reads the same table
 * and has WriteToStream_TagSetFile write a zero-based index and the eighth column per row to
 * TagSetFile.csv. Both writers close the writer they are given and dispose the table, so callers
 * must not use either one afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace BEMSDataGateway
{
    class Creating_Setting_File
    {

        private string Dir = "";
        private Form1 F1 = new Form1();
        LogFileCreate LFC = new LogFileCreate();

        /// <summary>
        /// Writes SettingFile.csv. If the query fails, ds has no tables and Tables[0] throws before
        /// the file is opened, so the last export stays; the second catch logs that.
        /// </summary>
        public void Create_Setting_Point_File()
        {
            // The file names below are relative, so the current directory is where both CSV files
            // land.
            Dir = System.Environment.CurrentDirectory;
            DirectoryInfo di = new DirectoryInfo(Dir);

            if (di.Exists)
            {
                My_DB_DML M = new My_DB_DML();
                string connectionStr = M.ConnDBInfo();
                DataSet ds = new DataSet();

                using (SqlConnection conn = new SqlConnection(connectionStr))
                {
                    string sql = "SELECT * FROM BemsMonitoringPointConfig";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    // Allows 120 seconds to read the whole table.
                    cmd.CommandTimeout = 120;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    cmd.Dispose();
                    try
                    {
                        conn.Open();
                        da.Fill(ds);
                        conn.Close();
                    }
                    catch (Exception ex)//DB 서버 연결 실패시
                    {
                        if(Form1.Enable_EnglishMode == true)
                        {
                            LFC.Log("[Creating_Setting_File.cs] Create_Setting_Point_File Fail : " + ex + " ***" + Environment.NewLine);
                        }
                        else
                        {
                            LFC.Log("[Creating_Setting_File.cs] Create_Setting_Point_File 실패 : " + ex + " ***" + Environment.NewLine);
                        }
                        
                        conn.Close();
                    }
                    cmd.Dispose();
                    da.Dispose();
                    conn.Dispose();
                }


                try
                {

                    // FileMode.Create truncates any existing file, so the table is taken first.
                    DataTable table = ds.Tables[0];
                    using (StreamWriter stream = new StreamWriter(new FileStream("SettingFile.csv", FileMode.Create), Encoding.UTF8))
                    {
                        WriteToStream(stream, table, false, false);
                        ds.Clear();
                        ds.Dispose();

                        stream.Close();
                        stream.Dispose();
                    }
                }
                catch (System.Exception ex)
                {
                    if(Form1.Enable_EnglishMode == true)
                    {
                        LFC.Log("[Creating_Setting_File.cs] WriteToStream Fail : " + ex + ", ***" + Environment.NewLine);
                    }
                    else
                    {
                        LFC.Log("[Creating_Setting_File.cs] WriteToStream 실패 : " + ex + ", ***" + Environment.NewLine);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Columns are counted 1-based by count, while separators are chosen by the 0-based i.
        /// Columns 1 to 3 are each followed by a dot. Column 7 is held back, columns 5 and 6 are
        /// stored as flags, and column 9 is replaced by a code. For the nine-column row
        /// A,B,C,D,True,False,X,E,True the line is A.B.C.D,E,5,Tag1,X. The last column ends the
        /// line with CRLF unless count2 has reached the row count.
        /// </summary>
        public static void WriteToStream(TextWriter stream, DataTable table, bool header, bool quoteall)
        {
            int TotalCount = table.Rows.Count;
            int count = 0;
            int count2 = 0;
            foreach (DataRow dr in table.Rows)
            {
                // Holds the flags from columns 5, 6 and 9 in that order, compared as the exact
                // text True or False.
                string[] DataValue = new string[3];
                string Tags = "";
                count = 0;

                for (int i = 0; i < table.Columns.Count; i++)
                {
                    string s = dr[i].ToString();
                    s = s.Trim(); //공백제거
                    count++;
                    if (dr[i] == null) { return; }

                   // Column 7 is only remembered here and printed after the Tag name at column 9,
                   // so it writes neither a value nor a separator in its own place.
                   if (count == 7)//배열 6번째 칼럼값은 save된다. DB값을 미리 기록해둔다는 의미!! 
                    {
                        Tags = s;
                    }
                    else
                    {
                        if (count == 5 || count == 6 || count == 9)
                        {
                            switch (count)
                            {
                                    case 5: DataValue[0] = s;                      //iCOS auto
                                    break;
                                    case 6: DataValue[1] = s;                      //MODBUS auto
                                    break;
                                    case 9: DataValue[2] = s;//MODBUS TCP auto  
                                    break;
                            }

                            // Columns 5 and 6 end their loop turn here, so they write neither a
                            // value nor a separator.
                            if (count != 9)
                                continue;

                            // Flags in the order iCOS, MODBUS, ModbusTCP map as follows: False
                            // False False gives 3, False False True gives 6, False True with any
                            // TCP flag gives 1, True False False gives 2, True False True gives 5,
                            // and True True with any TCP flag gives 4. Any other text leaves s as
                            // the raw column 9 value.
                            if (DataValue[0] == "False")//iCOS
                            {
                                if (DataValue[1] == "False")//MODBUS
                                {
                                    if (DataValue[2] == "False")//ModbusTCP
                                        s = "3";
                                    else if (DataValue[2] == "True")
                                        s = "6";
                                }
                                else if (DataValue[1] == "True")//MODBUS
                                {
                                    s = "1";
                                }
                            }

                            else if (DataValue[0] == "True")//iCOS
                            {
                                if (DataValue[1] == "False")//MODBUS
                                {
                                    if (DataValue[2] == "False")//ModbusTCP
                                        s = "2";
                                    else if (DataValue[2] == "True")
                                        s = "5";
                                }
                                else if (DataValue[1] == "True")//MODBUS
                                {
                                    s = "4";
                                }
                            }
                            // count2 counts rows that reached column 9 and numbers the tags, so
                            // the first such row is Tag1.
                            count2++;
                            stream.Write(s);
                            stream.Write(',');
                            stream.Write("Tag" + count2);
                            stream.Write(',');
                            stream.Write(Tags);
                            stream.Flush();
                        }

                        else
                        { 

                        stream.Write(s);
                        stream.Flush();
                        }

                        // i from 0 to 2 are columns 1 to 3, which join column 4 into a dotted key.
                        // Every later column except the last is followed by a comma.
                        if (i >= 0 && i < 3)
                            stream.Write('.');

                        else if (i >= 3 && i < table.Columns.Count - 1)
                            stream.Write(',');

                        else
                        {
                            // Only rows that reached column 9 advance count2. Once count2 equals
                            // the row count, which happens on the last row, the newline is left
                            // off, so the file has no trailing line break.
                            if (TotalCount != count2)
                                stream.Write("\r\n");
                        }

                    }
                }
            }
            stream.Flush();
            // Closing here means nothing more can be written through the caller's writer after
            // this method returns.
            stream.Close();
            table.Dispose();
            stream.Dispose();
        }

        /// <summary>
        /// Writes TagSetFile.csv with one line per row: a zero-based index, then column 8. This has
        /// no try around the write, so a failed query throws to the caller, before the file is
        /// opened.
        /// </summary>
        public void Create_Point_File()
        {
            Dir = System.Environment.CurrentDirectory;
            DirectoryInfo di = new DirectoryInfo(Dir);

            if (di.Exists)
            {
                My_DB_DML M = new My_DB_DML();
                string connectionStr = M.ConnDBInfo();
                DataSet ds = new DataSet();

                using (SqlConnection conn = new SqlConnection(connectionStr))
                {
                    string sql = "SELECT * FROM BemsMonitoringPointConfig";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 120;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    cmd.Dispose();
                    try
                    {
                        conn.Open();
                        da.Fill(ds);
                        conn.Close();
                    }
                    catch (Exception ex)
                    {
                        conn.Close();      
                        if(Form1.Enable_EnglishMode == true)
                        {
                            LFC.Log("[Creating_Setting_File.cs] Create_Point_File Fail" + ex + " ,***" + Environment.NewLine);
                        }
                        else
                        {
                            LFC.Log("[Creating_Setting_File.cs] Create_Point_File 실패" + ex + " ,***" + Environment.NewLine);
                        }
                        
                    }
                    da.Dispose();
                    conn.Dispose();
                }


                DataTable table = ds.Tables[0];
                // FileMode.Create empties any existing TagSetFile.csv before the rows are written.
                using (StreamWriter stream = new StreamWriter(new FileStream("TagSetFile.csv", FileMode.Create), Encoding.UTF8))
                {
                    WriteToStream_TagSetFile(stream, table, false, false);

                    stream.Close();
                    stream.Dispose();
                }

                ds.Dispose();
            }
        }
        /// <summary>
        /// count2 is the 1-based row number, and each line holds count2 - 1, a comma and the eighth
        /// column. For example, a third row whose eighth column is Temp writes 2,Temp. Rows are
        /// joined by CRLF with none after the last row. Before returning, the method clears and
        /// disposes the table and closes the writer.
        /// </summary>
        public static void WriteToStream_TagSetFile(TextWriter stream, DataTable table, bool header, bool quoteall)
        {
            int TotalCount = table.Rows.Count;
            int count = 0;
            int count2 = 0;
            foreach (DataRow dr in table.Rows)
                {
                    count2++;
                    count = 0;
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        count++;
                        string s = dr[i].ToString();
                        s = s.Trim(); //공백제거
                        if (dr[i] == null) { return; }

                        if (count == 8)
                        {
                            stream.Write(count2 - 1);
                            stream.Write(',');
                            stream.Write(s);
                            stream.Flush();
                        }
                    }
                    if (TotalCount != count2)
                        stream.Write("\r\n");
                }
            
            // The table is the same object as the caller's ds.Tables[0], so clearing it also
            // empties the caller's DataSet.
            table.Clear();
            table.Dispose();
            stream.Flush();
            stream.Close();
            stream.Dispose();
        }

    }
}
