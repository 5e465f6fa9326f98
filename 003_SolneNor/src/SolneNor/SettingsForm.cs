using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolneNor
{
    /// <summary>
    /// Settings dialog: the settings in a property grid, the wallet types in a table. OK saves both
    /// files through the provider.
    /// </summary>
    public class SettingsForm : Form
    {
        private readonly SettingsProvider _provider;
        private readonly ElranexPayManClientSettings _settings;
        private readonly BindingList<WalletType> _wallets;

        public SettingsForm(SettingsProvider provider)
        {
            _provider = provider;
            _settings = provider.Get(true);
            _wallets = new BindingList<WalletType>(provider.GetWallets().WalletTypes ?? new List<WalletType>());

            Text = "Настройки оплаты кошельком";
            ClientSize = new Size(600, 520);
            StartPosition = FormStartPosition.CenterScreen;

            PropertyGrid settingsGrid = new PropertyGrid { SelectedObject = _settings, Dock = DockStyle.Fill };
            DataGridView walletsGrid = new DataGridView { DataSource = _wallets, Dock = DockStyle.Bottom, Height = 170 };

            Button okButton = new Button { Text = "OK" };
            okButton.Click += OkButton_Click;
            Button cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                Dock = DockStyle.Bottom,
                Height = 36
            };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            Controls.Add(settingsGrid);
            Controls.Add(walletsGrid);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            _provider.Save(_settings);
            _provider.SaveWallets(new ElranexWallets { WalletTypes = new List<WalletType>(_wallets) });
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
