/*
 * Rebuilds two CSV files in the working directory from BemsMonitoringPointConfig.
 * Create_Setting_Point_File reads the whole table, and WriteToStream turns each row into a
 * SettingFile.csv line. The first field of that line is the first four columns joined by dots, the
 * key that Control_Point_Group.Control_Point looks up. The second field is column 8, which
 * Control_Point sends to as the tag. Create_Point_File writes TagSetFile.csv, which holds a
 * zero-based row index and column 8 for each row. Columns are picked by position, so the table's
 * column order must stay fixed.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BEMSDataGateway;
using System.IO;

namespace DataGateWayProject
{
    class Creating_Setting_File
    {
        #region [변수] 
        /// <summary>
        /// Set to the working directory on each call; the CSV files are opened by bare name, so
        /// they are written to that same directory.
        /// </summary>
        string Dir = "";
        Form1 F1 = new Form1();
        LogFileCreate LFC = new LogFileCreate();
        #endregion

        public void Create_Setting_Point_File()
        {
            Dir = Environment.CurrentDirectory;
            DirectoryInfo dir = new DirectoryInfo(Dir);
            if (dir.Exists == true)
            {
                My_DB_DML MDD = new My_DB_DML();
                string conn_string = MDD.ConnDBInfo();
                DataSet ds = new DataSet();
                StreamWriter writer;

                using (SqlConnection connection = new SqlConnection(conn_string))
                {
                    // SELECT * ties the output to the table's column order, which the writers read
                    // by index.
                    string sql = "SELECT * FROM BemsMonitoringPointConfig";
                    SqlCommand dataCommand = new SqlCommand(sql, connection);
                    dataCommand.CommandType = CommandType.Text;
                    dataCommand.CommandTimeout = 120;
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(dataCommand);

                    try
                    {
                        connection.Open();
                        // On failure the error is logged and ds has no tables, so ds.Tables[0]
                        // below throws before the file is opened.
                        dataAdapter.Fill(ds);
                        connection.Close();
                    }
                    catch (Exception ex)
                    {
                        LFC.Log("[Creating_Setting_File.cs] Create_Setting_Point_File Fail : " + ex);
                        connection.Close();
                    }
                }
                DataTable table = ds.Tables[0];
                // FileMode.Create truncates any earlier SettingFile.csv, and an empty table leaves
                // an empty file.
                using (writer = new StreamWriter(new FileStream("SettingFile.csv", FileMode.Create), Encoding.UTF8))
                    WriteToStream(writer, table, false, false);
            }
        }

        /// <summary>
        /// Writes one line per row: columns 1 to 4 joined by dots, then comma-separated column 8, a
        /// code built from columns 5, 6 and 9, "Tag" plus a running number, column 7, and columns
        /// 10 onward; header and quoteall are not read, and the stream is closed at the end.
        /// </summary>
        public static void WriteToStream(System.IO.TextWriter stream, DataTable table, bool header, bool quoteall)
        {
            int count = table.Rows.Count;
            int k = 0;
            int i = 0;
            foreach (DataRow row in table.Rows)
            {
                var temp_0 = new string[3];
                string temp_1 = "";
                // k is the one-based column number, so k equal to 5 means column 5.
                k = 0;
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    string value = row[j].ToString();
                    value = value.Trim(); //좌우 공백제거
                    k++;
                    if (row[j] == null) return;
                    // Column 7 is only held here; it is written after the tag number and gets no
                    // separator of its own.
                    if (k == 7)
                    {
                        temp_1 = value;//Site Id
                    }
                    else
                    {
                        if (k == 5 || k == 6 || k == 9)
                        {
                            switch (k)
                            {
                                case 5: temp_0[0] = value; break; //TypeId_1
                                case 6: temp_0[1] = value; break; //TypeId_2
                                case 9: temp_0[2] = value; break; //TypeId_3
                            }
                            // Columns 5 and 6 only store their text, and output for all three
                            // waits until column 9.
                            if (k != 9) continue;

                            // Reads the three "True"/"False" texts as one code: F,F,F gives 3;
                            // F,F,T gives 6; F,T,any gives 1; T,F,F gives 2; T,F,T gives 5;
                            // T,T,any gives 4. Any other text leaves column 9's own text as the
                            // value.
                            if (temp_0[0] == "False")
                            {
                                if (temp_0[1] == "False")
                                {
                                    if (temp_0[2] == "False")
                                        value = "3";
                                    else if (temp_0[2] == "True")
                                        value = "6";
                                }
                                else if (temp_0[1] == "True")
                                {
                                    value = "1";
                                }
                            }
                            else if (temp_0[0] == "True")
                            {
                                if (temp_0[1] == "False")
                                {
                                    if (temp_0[2] == "False")
                                        value = "2";
                                    else if (temp_0[2] == "True")
                                        value = "5";
                                }
                                else if (temp_0[1] == "True")
                                {
                                    value = "4";
                                }
                            }

                            // i counts rows that reached column 9, so tags are numbered Tag1, Tag2
                            // and so on in row order, and count != i then holds for every row but
                            // the last.
                            i++;
                            stream.Write(value);
                            stream.Write(',');
                            stream.Write("Tag" + i);
                            stream.Write(',');
                            stream.Write(temp_1);    //Site_Id
                            stream.Flush();
                        }
                        else
                        {
                            stream.Write(value);
                            stream.Flush();
                        }

                        // Separators follow column position: a dot after columns 1 to 3, a comma
                        // after later columns up to the last one, and a line break after the last
                        // column except on the final row, so the file has no trailing newline.
                        if (j >= 0 && j < 3) stream.Write('.');
                        else if (j >= 3 && j < (table.Columns.Count - 1)) stream.Write(',');
                        else
                        {
                            if (count != i) stream.Write("\r\n");
                        }
                    }
                }
            }
            stream.Flush();
            stream.Close();
        }

        /// <summary>
        /// Same query as Create_Setting_Point_File; if the query fails, ds.Tables[0] throws before
        /// the FileStream is opened, so any existing TagSetFile.csv is left as it was.
        /// </summary>
        public void Create_Point_File()
        {
            Dir = Environment.CurrentDirectory;
            DirectoryInfo dir = new DirectoryInfo(Dir);
            if (dir.Exists == true)
            {
                My_DB_DML MDD = new My_DB_DML();
                string conn_string = MDD.ConnDBInfo();

                DataSet ds = new DataSet();
                StreamWriter writer;

                using (SqlConnection connection = new SqlConnection(conn_string))
                {
                    string sql = "SELECT * FROM BemsMonitoringPointConfig";
                    SqlCommand dataCommand = new SqlCommand(sql, connection);
                    dataCommand.CommandType = CommandType.Text;
                    dataCommand.CommandTimeout = 120;
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(dataCommand);
                    try
                    {
                        connection.Open();
                        dataAdapter.Fill(ds);
                        connection.Close();
                    }
                    catch (Exception ex)
                    {
                        LFC.Log("[Creating_Setting_File.cs] Create_Point_File Fail : " + ex);
                        connection.Close();
                    }
                }
                DataTable table = ds.Tables[0];
                using (writer = new StreamWriter(new FileStream("TagSetFile.csv", FileMode.Create), Encoding.UTF8))
                    WriteToStream_TagSetFile(writer, table, false, false);
            }
        }

        /// <summary>
        /// Writes only column 8 of each row, preceded by the zero-based row index, so the first row
        /// gives "0,&lt;column 8&gt;"; rows are separated by line breaks with none after the last,
        /// and header and quoteall are not read.
        /// </summary>
        public static void WriteToStream_TagSetFile(System.IO.TextWriter stream, DataTable table, bool header, bool quoteall)
        {
            int count = table.Rows.Count;
            int k = 0;
            int i = 0;

            foreach (DataRow row in table.Rows)
            {
                i++;
                k = 0;
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    k++;
                    string value = row[j].ToString();
                    value = value.Trim(); //좌우 공백제거

                    if (row[j] == null) return;
                    if (k == 8)
                    {
                        stream.Write((i - 1));
                        stream.Write(',');
                        stream.Write(value);
                        stream.Flush();
                    }
                    else continue;
                }
                if (count != i) stream.Write("\r\n");
            }
            // Flushing and closing here releases the file before the caller's using block ends.
            stream.Flush();
            stream.Close();
        }
    }
}
