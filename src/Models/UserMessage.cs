/*
 * Entity for a message a user sends, tied to its author through userID and the User navigation,
 * with an optional timestamp and its replies.
 */
namespace MvcApplication2.Models
{
    using System;
    using System.Collections.Generic;
    
    public class UserMessage
    {
        public UserMessage()
        {
            this.UserReplies = new HashSet<UserReply>();
        }
    
        public int Id { get; set; }
        public int userID { get; set; }
        public string message { get; set; }
        public Nullable<System.DateTime> date { get; set; }
    
        public virtual ICollection<UserReply> UserReplies { get; set; }
        public virtual User User { get; set; }
    }
}
