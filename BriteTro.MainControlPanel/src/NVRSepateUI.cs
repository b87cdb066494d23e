/*
 * Builds a picker dialog with one button per row of an NVR table and reports which one was
 * pressed. The constructor lays out the buttons in a grid inside the group box. Pressing a mouse
 * button on one stores its nvr_id in strNVRId and sets DialogResult to OK, which closes the form
 * when it is shown modally.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace BriteTro.MainControlPanel
{
    public partial class NVRSepateUI : Form
    {
        /// <summary>
        /// Stays "0" unless a button is pressed, so callers should check for OK before using it.
        /// </summary>
        public string strNVRId = "0";
        public NVRSepateUI(DataTable dtNVRInfo)
        {
            InitializeComponent();
            SetupGUI(dtNVRInfo);
        }

        private void SetupGUI(DataTable dtNVRInfo)
        {
            // An empty table leaves the group box with no buttons.
            if (dtNVRInfo.Rows.Count > 0)
            {
                // With 7 rows, iRow is 7 / 3 + 1 = 3 and iCol stays 3.
                int iRow = dtNVRInfo.Rows.Count / 3 + 1;
                int iCol = 3;

                //check column
                if (dtNVRInfo.Rows.Count < 3)
                    iCol = dtNVRInfo.Rows.Count;

                TableLayoutPanel tlpNVR = new TableLayoutPanel();
                tlpNVR.ColumnCount = iCol;

                for (int i = 0; i < iCol; i++)
                    tlpNVR.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, System.Convert.ToSingle(100 / iRow)));

                tlpNVR.Dock = DockStyle.Fill;
                tlpNVR.Name = "tlpNVR";
                tlpNVR.RowCount = iRow;

                for (int i = 0; i < iRow; i++)
                    tlpNVR.RowStyles.Add(new RowStyle(SizeType.Percent, System.Convert.ToSingle(100 / iRow)));

                for (int i = 0; i < dtNVRInfo.Rows.Count; i++)
                {
                    DataRow rNVR = dtNVRInfo.Rows[i];
                    Button rdoNVR = new Button();
                    rdoNVR.Dock = DockStyle.Fill;
                    // The nvr_id is kept in Name so the handler can read it back from the sender.
                    rdoNVR.Name = rNVR["nvr_id"].ToString();
                    rdoNVR.TabIndex = i;
                    rdoNVR.TabStop = true;
                    rdoNVR.Text = rNVR["nvr_name"].ToString();
                    rdoNVR.MouseDown += new MouseEventHandler(rbNVR_MouseDown);
                    rdoNVR.UseVisualStyleBackColor = true;
                    // Buttons fill three per row, left to right, so row 4 goes to column 1, row 1.
                    tlpNVR.Controls.Add(rdoNVR, i % 3, i / 3);
                }
                gbNVR.Controls.Add(tlpNVR);
            }
        }

        private void rbNVR_MouseDown(object sender, MouseEventArgs e)
        {
            // MouseDown fires for any mouse button, before it is released.
            strNVRId = ((Button)sender).Name; 
            DialogResult = DialogResult.OK;
        }
    }
}
