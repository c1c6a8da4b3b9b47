/*
 * Defines the Entity Framework context for the shop, with one set per stored table, connected
 * through the connection string named DatabaseEntities.
 */
using System.Web;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Common;

namespace MvcApplication2.Models
{
    public class DatabaseEntities : DbContext
    {
        public DatabaseEntities()
            : base("name=DatabaseEntities")
        {
        }

        /// <summary>
        /// The model is meant to come from the mapping in the connection string; building it by
        /// code-first conventions throws instead.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
        public DbSet<Item> Items { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<wishlist> wishlists { get; set; }
        public DbSet<Receipt> Receipts { get; set; }
        public DbSet<Catagory> Catagories { get; set; }
        public DbSet<Like> Likes { get; set; }

        public DbSet<AdminReply> AdminReplies { get; set; }
        public DbSet<UserReply> UserReplies { get; set; }
        public DbSet<AdminMessage> AdminMessages { get; set; }
        public DbSet<UserMessage> UserMessages { get; set; }
    }
}
