/*
 * Holds one cart or receipt line for one item. Total is the quantity times the price, and Count
 * groups the lines saved in one checkout.
 */
using System;
using System.Web;

namespace MvcApplication2.Models
{
    public class Receipt
    {
        public int Id { get; set; }
        public Nullable<int> ItemId { get; set; }
        public Nullable<int> CustId { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public Nullable<int> Total { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<int> Count { get; set; }
        public String Picture { get; set; }
    }
}
