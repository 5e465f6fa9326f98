using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SolneNor
{
    /// <summary>
    /// Shown while a payment waits for the customer. The Cancel button cancels the token that Pay
    /// polls; Pay closes the form itself when it ends.
    /// </summary>
    public class WaitForm : Form
    {
        private readonly CancellationTokenSource _cts;

        public WaitForm(CancellationTokenSource cts)
        {
            _cts = cts;

            Text = "Оплата кошельком";
            ClientSize = new Size(320, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;

            Label label = new Label
            {
                Text = "Ожидание оплаты покупателем...",
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            };
            Button cancelButton = new Button { Text = "Отмена", Dock = DockStyle.Bottom, Height = 32 };
            cancelButton.Click += (sender, e) =>
            {
                _cts.Cancel();
                cancelButton.Enabled = false;
                label.Text = "Отмена платежа...";
            };

            Controls.Add(label);
            Controls.Add(cancelButton);
        }
    }
}
