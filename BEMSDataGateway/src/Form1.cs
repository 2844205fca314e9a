using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BEMSDataGateway
{
    /// <summary>
    /// The main window. Other classes create throwaway instances, so the constructor only builds
    /// the controls; the gateway starts on Load.
    /// </summary>
    public class Form1 : Form
    {
        public static bool Enable_EnglishMode;

        internal TextBox DBAddressTxt;
        internal ListBox MessageList;

        private LogFileCreate LFC;
        private Readini Ri;
        private IcosComm Icos;
        private Control_Point_Group ControlPointGroup;
        private My_DB_DML DML;
        private Expression_Process Expression;
        private Timer GatewayTimer;
        /// <summary>
        /// Readings by tag name: the point's key in slots 2 to 5, its statistic type in 7, the
        /// quarters 15, 30, 45 and 0 in 8 to 11, the last quarter in 12, the current value in 13.
        /// </summary>
        private Dictionary<string, float[]> Readings = new Dictionary<string, float[]>();
        /// <summary>
        /// TagN of SettingFile.csv to tag name, for the formulas of Expression.csv.
        /// </summary>
        private Dictionary<string, string> TagMatching = new Dictionary<string, string>();
        private string LastQuarter = "";

        public Form1()
        {
            Text = "BEMSDataGateway";
            ClientSize = new Size(640, 360);

            Label dbLabel = new Label();
            dbLabel.Text = "DB";
            dbLabel.Location = new Point(12, 15);
            dbLabel.AutoSize = true;

            DBAddressTxt = new TextBox();
            DBAddressTxt.Location = new Point(60, 12);
            DBAddressTxt.Width = 200;
            DBAddressTxt.ReadOnly = true;

            MessageList = new ListBox();
            MessageList.Location = new Point(12, 44);
            MessageList.Size = new Size(616, 304);
            MessageList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Controls.Add(dbLabel);
            Controls.Add(DBAddressTxt);
            Controls.Add(MessageList);

            Load += Form1_Load;
        }

        private void Log(string english, string korean)
        {
            LFC.Log(Enable_EnglishMode ? english : korean);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            LFC = new LogFileCreate();
            Ri = new Readini();
            Icos = new IcosComm();
            ControlPointGroup = new Control_Point_Group();
            DML = new My_DB_DML();
            Expression = new Expression_Process();
            GatewayTimer = new Timer();

            try
            {
                Ri.ReadData();
                Enable_EnglishMode = Ri.EnglishMode == "1";
                DBAddressTxt.Text = Ri.UserIP + "," + Ri.UserPort;

                Creating_Setting_File settingFile = new Creating_Setting_File();
                settingFile.Create_Setting_Point_File();
                settingFile.Create_Point_File();

                // Site.Type.Code.Property,tagname,mode,TagN,column7,statistictype
                foreach (string line in File.ReadAllLines("SettingFile.csv"))
                {
                    string[] field = line.Split(',');
                    if (field.Length < 6) continue;
                    string[] key = field[0].Split('.');
                    float[] reading = new float[14];
                    for (int i = 0; i < 4; i++) reading[2 + i] = Convert.ToSingle(key[i]);
                    reading[7] = Convert.ToSingle(field[field.Length - 1]);
                    Readings[field[1]] = reading;
                    TagMatching[field[3]] = field[1];
                }

                Icos.InitTagAddress(1, Ri.UserIP + "," + Ri.UserPort, Ri.UserDB, Ri.UserID, Ri.UserPW);
                Icos.iCosResponse += Icos_Response;
                Icos.Connect(Ri.ICOS_IP, Convert.ToInt32(Ri.ICOS_Port), Ri.ICOS_ID, Ri.ICOS_PW);
                Icos.IcosLogin(Ri.ICOS_ID, Ri.ICOS_PW);
                Icos.InitThread();
                Icos.IcosRegTagArray(Ri.ICOS_ID, Readings.Count, string.Join(",", Readings.Keys));
                ControlPointGroup.setIcosSocket(Icos);

                GatewayTimer.Interval = 5000;
                GatewayTimer.Tick += GatewayTimer_Tick;
                GatewayTimer.Start();
                Log("[Form1.cs] Started with " + Readings.Count + " points", "[Form1.cs] 시작, 관제점 " + Readings.Count + "개");
            }
            catch (Exception ex)
            {
                Log("[Form1.cs] Start failed : " + ex, "[Form1.cs] 시작 실패 : " + ex);
            }
        }

        /// <summary>
        /// Takes the current values and forwards pending commands; at each new quarter hour it
        /// writes the history and the formula points.
        /// </summary>
        private void GatewayTimer_Tick(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, float[]> reading in Readings)
                reading.Value[13] = (float)Icos.IcosGetTagValue(reading.Key);

            ControlPointGroup.Control_Group();
            ControlPointGroup.Control_Point();

            DateTime now = DateTime.Now;
            string quarter = now.ToString("yyyy-MM-dd HH:mm");
            if (now.Minute % 15 != 0 || quarter == LastQuarter) return;
            LastQuarter = quarter;

            int slot = new Parsing().Select_MinTime_Data(now.Minute);
            foreach (float[] reading in Readings.Values)
            {
                reading[slot] = reading[13];
                reading[12] = reading[13];
            }

            string Hour = now.ToString("yyyy-MM-dd HH:00:00.000");
            try
            {
                DML.DB_Min_Delete(Readings, now.Minute);
                DML.DB_Min_Insert(Readings, now.Minute);
                DML.DB_Min_Insert_Now(Readings, now.Minute);
                DML.DB_Hour_Update(Readings, now.Minute, Hour);
                DML.DB_Day_Update(Readings, now.Minute, Hour);
                if (File.Exists("Expression.csv"))
                {
                    foreach (string table in new[] { "Raw", "FiftMin", "Hour", "Daily" })
                        Expression.ReadCSV_Passing_Expression(Readings, Hour, now.Minute, table, TagMatching);
                }
                Log("[Form1.cs] Quarter " + quarter + " written", "[Form1.cs] " + quarter + " 저장 완료");
            }
            catch (Exception ex)
            {
                Log("[Form1.cs] Quarter " + quarter + " failed : " + ex, "[Form1.cs] " + quarter + " 저장 실패 : " + ex);
            }
        }

        /// <summary>
        /// Runs on a receive thread: logs the login result and each alarm, and shows them on the
        /// window through the UI thread.
        /// </summary>
        private void Icos_Response(string userid, int nType, int nSubType, Object obj)
        {
            string msg = "[Form1.cs] iCos " + userid + " " + nType + "/" + nSubType;
            if (obj is iCosLogInResponse)
            {
                msg += (Enable_EnglishMode ? " login result " : " 로그인 결과 ") + ((iCosLogInResponse)obj).nResult;
            }
            else if (obj is iCosAlarmNotify)
            {
                iCosAlarmNotify alarm = (iCosAlarmNotify)obj;
                msg += (Enable_EnglishMode ? " alarm " : " 알람 ") + alarm.nChannel + "." + alarm.nController + "." + alarm.nDataType + "." + alarm.nPoint + " " + alarm.szAlarmMessage;
            }
            else if (nType == 4)
            {
                msg += Enable_EnglishMode ? " alarm" : " 알람";
            }

            LFC.Log(msg);
            BeginInvoke(new MessageDelegate(ShowMessage), msg);
        }

        private void ShowMessage(string msg)
        {
            MessageList.Items.Add(msg);
        }
    }
}
