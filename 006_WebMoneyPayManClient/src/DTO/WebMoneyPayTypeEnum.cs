/*
 * Exposes the known payment type codes as static strings. It also turns an InternalNum into one of
 * those codes by looking it up in a WebMoneyPaymentTypes list.
 */
using System;
using System.Linq;

namespace WebMoneyPayManClient.DTO
{
    public class WebMoneyPayTypeEnum
    {
        public static string Webmoney { get { return "webmoney"; } }
        public static string Wechatpay { get { return "wechatpay"; } }
        public static string Sbp { get { return "sbp"; } }
        public static string Alipay { get { return "alipay"; } }

        public static string GetByCommissionAmountNumber(int commissionAmount, WebMoneyPaymentTypes pTypes) {
            // If several entries share an InternalNum, the first one wins.
            var r = pTypes.PaymentTypes.FirstOrDefault(m => m.InternalNum == commissionAmount);

            // An unmatched number throws instead of falling back to a default.
            if (r == null) {
                throw new InvalidOperationException("Не найден тип оплаты с номером " + commissionAmount);
            }

            switch (r.WebMoneyCode) {
                case "sbp": return Sbp;
                case "webmoney": return Webmoney;
                case "alipay": return Alipay;
                case "wechatpay": return Wechatpay;
                // Any other WebMoneyCode, including null, maps to sbp.
                default: return Sbp;
            }
        }

    }
}
