namespace ProcessingClient {
    // Код ошибки, который плагин кладет в PayInfo.Error; 0 означает отсутствие ошибки
    public enum PayErrors {
        BAD_PAYMENT = 1,
    }
}
