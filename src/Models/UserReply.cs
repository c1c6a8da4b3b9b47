/*
 * Entity for a reply to a user message, linked through messageID, with its author id and optional
 * timestamp.
 */
namespace MvcApplication2.Models
{
    using System;
    
    public class UserReply
    {
        public int Id { get; set; }
        public int userID { get; set; }
        public string Reply { get; set; }
        public Nullable<System.DateTime> date { get; set; }
        public int messageID { get; set; }
    
        public virtual UserMessage UserMessage { get; set; }
    }
}
