/*
 * Stores the admin-side copy of a customer's message together with its replies and sender.
 */
namespace MvcApplication2.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class AdminMessage
    {
        /// <summary>
        /// Starts with an empty reply set, so the collection is never null on a new message.
        /// </summary>
        public AdminMessage()
        {
            this.AdminReplies = new HashSet<AdminReply>();
        }
    
        public int Id { get; set; }
        public int userID { get; set; }
        public string message { get; set; }
        public Nullable<System.DateTime> date { get; set; }
    
        /// <summary>
        /// The virtual navigation properties let Entity Framework load related rows on access.
        /// </summary>
        public virtual ICollection<AdminReply> AdminReplies { get; set; }
        public virtual User User { get; set; }
    }
}
