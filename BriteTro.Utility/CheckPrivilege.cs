// Operator login of 005 and 016: a user of privilege_controller_user with the matching password gives
// DialogResult.Yes and strUserName; Cancel gives DialogResult.No.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MELBETRA.NVRSystem.DataAccessLibrary;

namespace BriteTro.Utility
{
    public class CheckPrivilege : Form
    {
        /// <summary>
        /// Stays "" until a row matches, then holds the typed name; read it only after ShowDialog
        /// returns DialogResult.Yes.
        /// </summary>
        public string strUserName = "";
        public TextBox txtUserName = new TextBox { Location = new Point(110, 15), Width = 160 };
        public TextBox txtPassword = new TextBox { Location = new Point(110, 45), Width = 160, UseSystemPasswordChar = true };
        private Label lblResult = new Label { Location = new Point(15, 75), Width = 260, ForeColor = Color.Red };
        private MySQL_DataAccess da = new MySQL_DataAccess();

        public CheckPrivilege()
        {
            Text = "Login";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(290, 140);
            Button btnOK = new Button { Text = "OK", Location = new Point(110, 100) };
            // Cancel closes the form through its own DialogResult. OK has none and closes only
            // when btnOK_Click sets one, so a failed check keeps the dialog open for another try.
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(195, 100), DialogResult = DialogResult.No };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { new Label { Text = "User name", Location = new Point(15, 18) }, txtUserName,
                new Label { Text = "Password", Location = new Point(15, 48) }, txtPassword, lblResult, btnOK, btnCancel });
            // Enter clicks OK and Esc clicks Cancel, so Esc also gives DialogResult.No.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The names and passwords are compared here, so nothing the operator typed goes into the SQL.
            foreach (DataRow dr in da.GetInfoData("SELECT user_nickname, user_password FROM privilege_controller_user").Tables[0].Rows)
            {
                // Both tests are exact, case-sensitive string comparisons on the stored values,
                // and the first matching row in query order wins.
                if (dr["user_nickname"].ToString() == txtUserName.Text && dr["user_password"].ToString() == txtPassword.Text)
                {
                    strUserName = txtUserName.Text;
                    // Setting DialogResult on a modal form closes it, and ShowDialog returns Yes.
                    DialogResult = DialogResult.Yes;
                    return;
                }
            }
            // Reached when no row matches, an empty table included; the typed values stay in the
            // boxes.
            lblResult.Text = "Wrong user name or password.";
        }
    }
}
