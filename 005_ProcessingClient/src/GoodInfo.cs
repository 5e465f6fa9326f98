namespace ProcessingClient {
    // информация о товаре, в том числе и о максимальной сумме бонусом пополнения
    public class GoodInfo {
        public string Name; // имя используемое для идентификации
        public int MaxBonus;// максимальная сумма пополнении, доступная в товаре

        /// <summary>
        /// Gives "name bonus", e.g. Name "Tea" and MaxBonus 50 give "Tea 50".
        /// </summary>
        public override string ToString() {
            return string.Format("{0} {1}", this.Name, this.MaxBonus);
        }
    }
}
