/*
 * Entity for a site account, used both as the stored user row and as a form model whose data
 * annotations drive MVC validation. Most profile fields are Required with the same message. The
 * navigation collections link the user to likes, admin replies and messages in both directions.
 */
namespace MvcApplication2.Models
{
    using System;
    using System.Collections.Generic;
    using MvcApplication2.Models;
    using System.ComponentModel.DataAnnotations;
    using System.Web.Mvc;
    
    public class User
    {
        /// <summary>
        /// Starts all four navigation collections as empty HashSets, so code can add to them on a
        /// new user without a null check.
        /// </summary>
        public User()
        {
            this.Likes = new HashSet<Like>();
            this.AdminReplies = new HashSet<AdminReply>();
            this.AdminMessages = new HashSet<AdminMessage>();
            this.UserMessages = new HashSet<UserMessage>();
        }

        public int Id { get; set; }

        [Required(ErrorMessage = "Required")]
        public string fName { get; set; }

        [Required(ErrorMessage = "Required")]
        public string lName { get; set; }

        [Required(ErrorMessage = "Required")]
        [Remote("CheckUserName", "Home",AdditionalFields="Email")]
        public string Email { get; set; }


        [Required(ErrorMessage = "Required")]
        public string Password { get; set; }

        [Required(ErrorMessage = "Required")]
        public string DOB { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Confirm_Password { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Gender { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Picture { get; set; }

        /// <summary>
        /// Type has no Required rule, and UserRepository.UpdateProf restores it from the stored row
        /// instead of taking the posted value.
        /// </summary>
        public string Type { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Contact { get; set; }

        [Required(ErrorMessage = "Required")]
        public string Address { get; set; }
    
        public virtual ICollection<Like> Likes { get; set; }
        public virtual ICollection<AdminReply> AdminReplies { get; set; }
        public virtual ICollection<AdminMessage> AdminMessages { get; set; }
        public virtual ICollection<UserMessage> UserMessages { get; set; }
    }
}
