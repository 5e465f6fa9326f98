using System.Collections.Generic;

namespace ProcessingClient {
    /// <summary>
    /// One receipt line passed to the processing service; Barcode lets it be matched against data
    /// held on a club card.
    /// </summary>
    public class GoodItem {
        public string Articul;
        public string Name;
        public int Quant;
        public int Price;     // цена товара
        public int Amount;
        public int Discount;
        public int MaxDiscount;
        public int MaxBonus;
        public string Barcode; // штрихкод продукта, чтоб можно было сравнить с тем, что содержится на клубной карте
        public List<string> Categories;
    }
}
