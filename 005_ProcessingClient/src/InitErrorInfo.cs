namespace ProcessingClient {
    // класса с информацией об ошибке инициализации
    public class InitErrorInfo {
        public int Code;
        /// <summary>
        /// Message starts empty rather than null, so callers can read it even when Init sets no
        /// text.
        /// </summary>
        public string Message = "";
    }
}
