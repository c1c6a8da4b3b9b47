/*
 * Stores an admin reply, tied to a user and, through messageID, to one AdminMessage.
 */
namespace MvcApplication2.Models
{
    using System;
    
    public partial class AdminReply
    {
        public int Id { get; set; }
        public int userID { get; set; }
        public string Reply { get; set; }
        public Nullable<System.DateTime> date { get; set; }
        public int messageID { get; set; }
    
        public virtual User User { get; set; }
        public virtual AdminMessage AdminMessage { get; set; }
    }
}
