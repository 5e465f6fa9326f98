/*
 * Loads and saves the client settings and the wallet list as JSON text files in the assembly's
 * directory. When a file is missing or cannot be read or parsed, it falls back to built-in
 * defaults. Settings read from disk or saved go into a static cache shared by every instance, so
 * later Get calls skip the file until overrideCache is true. The wallet list is never cached and
 * is reread on each GetWallets call. Read failures are logged and swallowed, while write failures
 * are logged and rethrown.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SolneNor
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using NLog;
    using ProcessingClient;

    /// <summary>
    /// Менеджер настроек приложения
    /// </summary>
    public class SettingsProvider
    {
        private const string FileName = "ElranexPayManClientSettings.txt";
        private const string WalletsFileName = "ElranexPayManClientWallets.txt";

        /// <summary>
        /// Shared by all instances and set only after a successful file read or save, never from
        /// defaults, so a missing file is looked for again on each Get call.
        /// </summary>
        private static ElranexPayManClientSettings _cache;

        private static NLog.Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Joins the assembly directory with a backslash, so the file sits next to the executable
        /// whatever the working directory is.
        /// </summary>
        private string FullFileName => Utils.GetAssemblyDirectory() + "\\" + FileName;
        private string FullWalletsFileName => Utils.GetAssemblyDirectory() + "\\" + WalletsFileName;

        /// <summary>
        /// Returns a new object on each call, so a caller may change it without affecting later
        /// defaults.
        /// </summary>
        public ElranexPayManClientSettings GetDefault()
        {
            return new ElranexPayManClientSettings
            {
                GetReportType = 2,
                GetStatusRetryIntervalSec = 5,
                GetStatusTries = 12,
                ProcessingServerAddress = "https://barcodepay.payment-gateway.example/barcodeapi/",
                SlipCount = 2,
                SlipPrintWidth = 2,
                ReadTimeoutMs=10000
            };
        }

        /// <summary>
        /// Получить настройки
        /// </summary>
        public ElranexPayManClientSettings Get(bool overrideCache)
        {
            // Defaults are built before the try block so that the catch path can still return
            // them.
            ElranexPayManClientSettings sett = this.GetDefault();

            try
            {
                if (_cache != null && !overrideCache)
                {
                    return _cache;
                }

                _log.Debug("Get called with FullFileName " + FullFileName);

                // A missing file yields defaults without caching them, so the file is checked
                // again next time.
                if (!File.Exists(FullFileName))
                {
                    return sett;
                }

                var str = File.ReadAllText(FullFileName);
                // The assignment inside the return stores the parsed settings in the shared cache
                // and returns that same object.
                return _cache = JsonConvert.DeserializeObject<ElranexPayManClientSettings>(str);
            }
            catch (Exception exception)
            {
                _log.Error("Exception in get called with FullFileName " + FullFileName + " " + exception.Message);
            }

            return sett;
        }

        /// <summary>
        /// Сохранить настройки
        /// </summary>
        public void Save(ElranexPayManClientSettings sett)
        {
            _log.Debug("Save called with FullFileName " + FullFileName);

            string str = JsonConvert.SerializeObject(sett);

            try
            {
                File.WriteAllText(FullFileName, str);
                // The cache is updated only after the write succeeds, so a failed save leaves Get
                // returning the previous values.
                _cache = sett;
            }
            catch (Exception exception)
            {
                _log.Error("Exception in Save called with FullFileName " + FullFileName + " " + exception.Message);
                // Rethrown so the caller learns that the save failed, unlike the read methods,
                // which return defaults.
                throw;
            }
        }

        public void SaveWallets(ElranexWallets wallets)
        {
            _log.Debug("SaveWallets called with FullFileName " + FullWalletsFileName);

            string str = JsonConvert.SerializeObject(wallets);

            try
            {
                File.WriteAllText(FullWalletsFileName, str);
            }
            catch (Exception exception)
            {
                _log.Error("Exception in SaveWallets called with FullFileName " + FullWalletsFileName + " " + exception.Message);
                throw;
            }
        }

        public ElranexWallets GetWallets()
        {
            ElranexWallets sett = this.GetDefaultWallets();

            try
            {
                _log.Debug("GetWallets called with FullFileName " + FullWalletsFileName);

                if (!File.Exists(FullWalletsFileName))
                {
                    return sett;
                }

                var str = File.ReadAllText(FullWalletsFileName);
                // Not cached, so each call rereads the file and changes made on disk are seen at
                // once.
                return JsonConvert.DeserializeObject<ElranexWallets>(str);
            }
            catch (Exception exception)
            {
                _log.Error("Exception in GetWallets called with FullFileName " + FullWalletsFileName + " " + exception.Message);
            }

            return sett;
        }

        /// <summary>
        /// Builds three entries with Code 1, 3 and 4, returned whenever the wallets file is absent
        /// or cannot be read.
        /// </summary>
        private ElranexWallets GetDefaultWallets()
        {
            var wallets = new ElranexWallets { WalletTypes = new List<WalletType>() };
            wallets.WalletTypes.Add(new WalletType { Code = 1, CurrencyName = "CNY - китайский юань", Description = "AliPay" });
            wallets.WalletTypes.Add(new WalletType { Code = 3, CurrencyName = "RUB - рубль", Description = "Кошелек МТС Деньги" });
            wallets.WalletTypes.Add(new WalletType { Code = 4, CurrencyName = "RUB - рубль", Description = "Webmoney" });

            return wallets;
        }
    }
}
