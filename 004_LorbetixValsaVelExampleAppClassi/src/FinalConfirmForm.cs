using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// Asks the cashier to confirm the amount shown; exitState tells the answer once the dialog
    /// closes (closing it any other way counts as CANCEL).
    /// </summary>
    public class FinalConfirmForm : Form
    {
        public enum ExitState
        {
            CANCEL,
            SET
        }

        public ExitState exitState = ExitState.CANCEL;

        private Label lblmensaje;
        private Button btnconfirmar;
        private Button btncancelar;

        public FinalConfirmForm(string text)
        {
            lblmensaje = new Label();
            lblmensaje.AutoSize = true;
            lblmensaje.Font = new Font("Microsoft Sans Serif", 14.25F);
            lblmensaje.Location = new Point(20, 20);
            lblmensaje.Text = text;

            btnconfirmar = new Button();
            btnconfirmar.Location = new Point(20, 70);
            btnconfirmar.Size = new Size(120, 35);
            btnconfirmar.Text = "Confirmar";
            btnconfirmar.Click += new EventHandler(btnconfirmar_Click);

            btncancelar = new Button();
            btncancelar.Location = new Point(150, 70);
            btncancelar.Size = new Size(120, 35);
            btncancelar.Text = "Cancelar";
            btncancelar.Click += new EventHandler(btncancelar_Click);

            this.ClientSize = new Size(290, 125);
            this.Controls.Add(lblmensaje);
            this.Controls.Add(btnconfirmar);
            this.Controls.Add(btncancelar);
            this.AcceptButton = btnconfirmar;
            this.CancelButton = btncancelar;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Confirmar monto";
        }

        private void btnconfirmar_Click(object sender, EventArgs e)
        {
            exitState = ExitState.SET;
            Close();
        }

        private void btncancelar_Click(object sender, EventArgs e)
        {
            exitState = ExitState.CANCEL;
            Close();
        }
    }
}
