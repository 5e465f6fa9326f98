using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using NLog;

namespace WebMoneyPayManClient
{
    /// <summary>
    /// Settings and payment types kept as XML files beside the DLL.
    /// </summary>
    public class SettingsProvider : ISettingsProvider
    {
        private const string FileName = "WebMoneyPayManClientSettings.xml";
        private const string PaymentTypesFileName = "WebMoneyPayManClientPaymentTypes.xml";

        private static WebMoneyClientSettings _cache;

        private static NLog.Logger _log = LogManager.GetCurrentClassLogger();

        private string FullFileName => Utils.GetAssemblyDirectory() + "\\" + FileName;
        private string FullPaymentTypesFileName => Utils.GetAssemblyDirectory() + "\\" + PaymentTypesFileName;

        public WebMoneyClientSettings GetDefault()
        {
            return new WebMoneyClientSettings
            {
                ServerAddress = "http://127.0.0.1:8090/",
                ServiceAddress = "sbp",
                Timeout = 30,
                GetStatusTries = 60,
                GetStatusRetryIntervalSec = 5,
                Clients = new List<ClientSettings>()
            };
        }

        public WebMoneyClientSettings Get(bool overrideCache)
        {
            if (_cache != null && !overrideCache)
            {
                return _cache;
            }

            try
            {
                _log.Debug("Get called with FullFileName " + FullFileName);

                if (File.Exists(FullFileName))
                {
                    return _cache = Read<WebMoneyClientSettings>(FullFileName);
                }
            }
            catch (Exception exception)
            {
                _log.Error("Exception in Get called with FullFileName " + FullFileName + " " + exception.Message);
            }

            return GetDefault();
        }

        public void Save(WebMoneyClientSettings toSave)
        {
            _log.Debug("Save called with FullFileName " + FullFileName);
            Write(FullFileName, toSave);
            _cache = toSave;
        }

        public Mode[] GetModesList()
        {
            return new[]
            {
                new Mode { Id = 0, Name = "Оплата после обслуживания" },
                new Mode { Id = 1, Name = "Предоплата" },
                new Mode { Id = 4, Name = "Чтение карты при оплате наличными" },
                new Mode { Id = 5, Name = "Предоплата" }
            };
        }

        public WebMoneyPaymentTypes GetPaymentTypes()
        {
            try
            {
                _log.Debug("GetPaymentTypes called with FullFileName " + FullPaymentTypesFileName);

                if (File.Exists(FullPaymentTypesFileName))
                {
                    return Read<WebMoneyPaymentTypes>(FullPaymentTypesFileName);
                }
            }
            catch (Exception exception)
            {
                _log.Error("Exception in GetPaymentTypes called with FullFileName " + FullPaymentTypesFileName + " " + exception.Message);
            }

            return new WebMoneyPaymentTypes
            {
                PaymentTypes = new List<WebMoneyPaymentType>
                {
                    new WebMoneyPaymentType { InternalNum = 1, WebMoneyCode = "sbp" },
                    new WebMoneyPaymentType { InternalNum = 2, WebMoneyCode = "webmoney" },
                    new WebMoneyPaymentType { InternalNum = 3, WebMoneyCode = "alipay" },
                    new WebMoneyPaymentType { InternalNum = 4, WebMoneyCode = "wechatpay" }
                }
            };
        }

        public void SavePaymentTypes(WebMoneyPaymentTypes pTypes)
        {
            _log.Debug("SavePaymentTypes called with FullFileName " + FullPaymentTypesFileName);
            Write(FullPaymentTypesFileName, pTypes);
        }

        private static T Read<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private static void Write<T>(string path, T value)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
