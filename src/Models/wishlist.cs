/*
 * Wishlist row pairing a customer id with an item id, plus the item's picture path.
 */
namespace MvcApplication2.Models
{
    using System;
    
    public class wishlist
    {
        public int Id { get; set; }
        public Nullable<int> custId { get; set; }
        public string Picture { get; set; }
        public Nullable<int> itemId { get; set; }
    }
}
