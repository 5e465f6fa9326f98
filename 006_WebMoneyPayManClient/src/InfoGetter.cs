/*
 * Answers payment-flow questions by loading settings through a new SettingsProvider on each call,
 * logging their Mode and testing it against fixed values; it also shows a plain message box.
 */
using NLog;
using ProcessingClient;
using System.Windows.Forms;

namespace WebMoneyPayManClient
{
    public class InfoGetter : IInfoGetter
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public bool IsPrePayNeeded()
        {
            _log.Debug(@"IsPrePayNeeded called");

            var provider = new SettingsProvider();
            var sett = provider.Get(false);

            _log.Debug(string.Format("sett.Mode = {0}", sett.Mode));
            // Modes 5 and 1 both need prepayment; any other Mode returns false.
            return sett.Mode == 5 || sett.Mode == 1;
        }

        public bool ReadCardOnCashNeeded()
        {
            _log.Debug(@"ReadCardOnCashNeeded called");
            SettingsProvider provider = new SettingsProvider();
            var sett = provider.Get(false);

            _log.Debug(string.Format("sett.Mode = {0}", sett.Mode));
            // Only Mode 4 asks for a card read on cash payment.
            return sett.Mode == 4;
        }

        public void ShowMessageBox(string str)
        {
            MessageBox.Show(str);
        }
    }
}
