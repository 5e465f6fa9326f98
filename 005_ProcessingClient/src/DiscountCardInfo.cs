using System;

namespace ProcessingClient {
    // класс с информацией о дисконтной карте
    public class DiscountCardInfo{
        // баланс дисконтной карты
        public int Balance;
        // суммарная сумма всех покупок сделанных по карте
        public int CheckSum;
        // количество, сделанных по карте покупок
        public int CheckCount;
        public string CardNumber;
        public int ErrorCode;
        public string ErrorMessage;
        public string StringForPrint;
        public string DisplayMessage;
        // размер скидки в процентах
        public int Discount;
        // Тип ввода карты
        public int CardInputType;
        // Альтернативный номер карты
        public string AltCardNumber;
        // Тип ввода альтернативного номера карты
        public int AltCardInputType;
        // Имя клиента
        public string ClientName;
        // День рождения клиента
        public DateTime ClientBirhday;

        /// <summary>
        /// Includes the client name and birthday, so the output carries personal data wherever it
        /// is logged.
        /// </summary>
        public override string ToString() {
          return string.Format("Balance:{0} cardNumber:{1} CheckSum:{2} CheckCount:{3} ErrorCode:{4} CardInputType:{5} Discount:{6} StringForPrint:{7} ClientName:{8} ClientBirhday:{9}",
            this.Balance, this.CardNumber, CheckSum, CheckCount, ErrorCode, CardInputType, Discount, StringForPrint, ClientName, ClientBirhday);
        }

        /// <summary>
        /// An unset birthday stays at DateTime.MinValue; this replaces it with 1601-01-01, the
        /// start of the Windows file-time range, and leaves any other value unchanged.
        /// </summary>
        public void SetBirthDayFileMinValue() {
          if (this.ClientBirhday == DateTime.MinValue) {
            this.ClientBirhday = new DateTime(1601, 1, 1);
          }
        }
    }
}
