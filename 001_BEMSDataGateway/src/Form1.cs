using System;
using System.Drawing;
using System.Windows.Forms;

namespace BEMSDataGateway
{
    /// <summary>
    /// The main window. Other classes create throwaway instances, so the constructor only builds
    /// the controls.
    /// </summary>
    public partial class Form1 : Form
    {
        public static bool Enable_EnglishMode;

        internal TextBox DBAddressTxt;
        internal ListBox MessageList;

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
        }
    }
}
