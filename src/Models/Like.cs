/*
 * Records that one customer liked one item; UserController always sets Like1 to 1.
 */
using System.Web;

namespace MvcApplication2.Models
{
    public class Like
    {
        public int Id { get; set; }
        public int CustId { get; set; }
        public int ItemId { get; set; }
        public int Like1 { get; set; }
        public virtual Item Item { get; set; }
        public virtual User User { get; set; }
    }
}
