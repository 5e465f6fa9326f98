using System.Collections.Generic;

namespace ProcessingClient {
    public class PayInfo {
        public int Amount;
        public string CardNumber;
        public int KKMNumber;
        public int CheckNumber;
        public string AuthCode;
        public string RRN;
        public int Error;       // результат в виде кода ошибки
        public string ErrorMsg; // описание ошибки
        public string StringForPrint;
        public string DisplayMessage;  // отображаемое на экране клиенте сообщение

        public int DiscountAmount;
        public int MustCommit;

        public string StringForBuy;
        public int ComissionAmount; // комиссионный сбор за выдачу денег, добавляется к amount
        public int BonusAmount;     // сумма на которую были потрачены бонусы

        // товары для чека
        public List<GoodItem> Goods = new List<GoodItem>();

        // способы оплаты для чека
        public List<PayItem> Pays = null;

        // Тип ввода карты
        public int CardInputType;

        // Код и Имя кассира
        public int CashierCode;
        public string CashierName;

        /// <summary>
        /// Log-friendly summary; card, RRN and auth fields are printed as they are, and goods,
        /// pays, errors and cashier are left out.
        /// </summary>
        public override string ToString() {
            return string.Format("amount:{0} cardNumber:{1} kkmNumber:{2} CheckNumber:{3} AuthCode:{4} RRN:{5} CardInputType:{6} DiscountAmount:{7}",
              this.Amount, this.CardNumber, this.KKMNumber, this.CheckNumber, this.AuthCode, this.RRN, this.CardInputType, this.DiscountAmount);
        }
    }
}
