/*
 * Describes a shop product: its category, color, size, price, piece count, up to three pictures
 * and stock quantity, plus the likes that refer to it.
 */
using System;
using System.Collections.Generic;

namespace MvcApplication2.Models
{
    public partial class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Catagory { get; set; }
        public string Color { get; set; }
        public Nullable<int> Size { get; set; }
        /// <summary>
        /// Price and Quantity are nullable; AddToCart multiplies Price by the ordered quantity and
        /// subtracts from Quantity.
        /// </summary>
        public Nullable<int> Price { get; set; }
        public Nullable<int> Piece { get; set; }
        public string Details { get; set; }
        public string Picture { get; set; }
        public string picture2 { get; set; }
        public string picture3 { get; set; }
        public Nullable<int> Quantity { get; set; }

        /// <summary>
        /// Likes starts as an empty set, so a new item never has a null collection.
        /// </summary>
        public Item()
        {
            this.Likes = new HashSet<Like>();
        }
        public virtual ICollection<Like> Likes { get; set; }
    }
}
