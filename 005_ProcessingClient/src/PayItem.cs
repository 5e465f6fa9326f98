/*
 * Holds one payment entry with no logic; PayInfo keeps these in its Pays list.
 */
using System.Collections.Generic;

namespace ProcessingClient {
    public class PayItem {
        public int Articul;
        public int EcrArticul;
        public string Name;
        public int Amount;
        public List<string> Categories;
    }
}
