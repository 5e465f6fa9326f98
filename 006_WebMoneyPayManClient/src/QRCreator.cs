using System;
using System.Security.Cryptography;
using System.Text;

namespace WebMoneyPayManClient
{
    public static class QRCreator
    {
        public static string Create(int agentId, string posId, long orderId, decimal amount)
        {
            //находим секретный ключ для POS с кодом posId
            var key = new SettingsProvider().Get(false)
                .GetByPosId(posId)
                .SecretKey;

            //анализ строки
            //p=<код POS>&order_id=<order_id>&s=<сумма заказа>&<секретный ключ для POS>
            var crcStr = string.Format("p={0}&order_id={1}&s={2}&{3}",
                posId, orderId, amount.ToString(System.Globalization.CultureInfo.InvariantCulture), key);
            // The amount is formatted with the invariant culture, so the decimal point is always
            // '.'. The checksum input and the URI then carry the same amount text.
            var crc = GetCRC(crcStr);

            // анализ результата выражения
            // wmk:pay-at-pos&a=<код агента>&p=<код POS>&order_id=<order_id> &s=<сумма заказа>&с=<checksum для формулы: p=<код POS>&order_id=< order_id > &s=< сумма заказа >&<секретный ключ для POS>
            var s = string.Format("wmk:pay-at-pos&a={0}&p={1}&order_id={2}",
                                agentId, posId, orderId) +
                     "&s=" + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                     "&c=" + crc;

            return s;
        }

        public static string GetCRC(string s)
        {
            // The text is lower-cased before hashing, so the case of the POS code and key does not
            // change the checksum. Encoding.ASCII turns non-ASCII characters into '?'.
            s = s.ToLower();
            var bytes = Encoding.ASCII.GetBytes(s);
            var md5 = MD5.Create().ComputeHash(bytes);
            return ComputeAdditionChecksum(md5).ToString();
        }

        /// <summary>
        /// Byte addition wraps modulo 256, so the result is 0–255. For example, bytes 200 and 100
        /// give 44.
        /// </summary>
        public static byte ComputeAdditionChecksum(byte[] data)
        {
            byte sum = 0;
            foreach (byte x in data)
                sum += x;
            return sum;
        }
    }
}
