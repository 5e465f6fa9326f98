namespace ProcessingClient {
    // класс с информацией о подарочной карте
    public class GiftCardInfo{
        /// <summary>
        /// Error details travel in ErrorCode and ErrorMessage, the same as in DiscountCardInfo, not
        /// in Error and ErrorMsg as in PayInfo.
        /// </summary>
        public int Amount;
        public string CardNumber;
        public int ErrorCode;
        public string ErrorMessage;

        public string StringForPrint;
        public string DisplayMessage;  // отображаемое на экране клиенте сообщение
    }
}
