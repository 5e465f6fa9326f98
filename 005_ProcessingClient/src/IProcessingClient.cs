namespace ProcessingClient {
    //  Возвращать результат выполнения
    public enum ProcessingClientMethodResult {
        /// <summary>
        /// Error is 0, so a default or uninitialised result reads as a failure, never as success.
        /// </summary>
        Error = 0,
        Ok = 1,
    }

    /// <summary>
    /// Results are written into the passed info objects; the return value only reports success.
    /// Init is expected before the other calls and Done after them.
    /// </summary>
    public interface IProcessingClient {
        // Выполняет инициализацию библиотеки
        ProcessingClientMethodResult Init(InitErrorInfo errorInfo);

        // Освобождает внешние ресурсы, при завершении работы с объектом
        ProcessingClientMethodResult Done();

        // Выполнение платежа
        ProcessingClientMethodResult Pay(PayInfo info);

        // Подготовка к оплате
        ProcessingClientMethodResult PrePay(PayInfo info);

        // Отмена оплаты
        ProcessingClientMethodResult Cancel(PayInfo payInfo);

        // Показывает диалоговое окно с настройками по драйверу
        bool ShowProperties();

        //  Получает информацию по дисконтной карте
        ProcessingClientMethodResult GetDiscountCardInfo(DiscountCardInfo discInfo);

        // Узнать максимальное доступное сумму для платежа по карте
        ProcessingClientMethodResult GetMaxPayAmountOnCheck(PayInfo info);

        // Попытаться исправить карту
        ProcessingClientMethodResult CorrectDiscountCard(PayInfo info);
    }
}
