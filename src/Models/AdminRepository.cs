/*
 * Runs the admin side's item and user operations against its own DatabaseEntities context. Item
 * removal clears dependent wishlist and like rows before deleting the item, and edits are saved by
 * marking the whole entity as modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MvcApplication2.Models
{
    public class AdminRepository : IAdminRepository
    {
        DatabaseEntities db = new DatabaseEntities();
        public void AddItem(Item it)
        {
            db.Items.Add(it);
            db.SaveChanges();
        }

        /// <summary>
        /// Only looks up the item for editing; First throws if the id is missing.
        /// </summary>
        public Item Update(int id)
        {
            Item i = db.Items.First(x => x.Id == id);

            return i;
        }
        /// <summary>
        /// Returns the items sharing the given item's category and deletes nothing.
        /// </summary>
        public List<Item> DeleteItems(Item i)
        {
            var items = db.Items.Where(x => x.Catagory == i.Catagory).ToList();
            return items;
        }
        public Item Remove(int id)
        {
            // Wishlist rows and then likes for the item are removed and saved before the item
            // itself, so no such row is left pointing at a missing item.
            var wishes = db.wishlists.Where(x => x.itemId == id).ToList();
            foreach (wishlist i in wishes)
            {
                db.wishlists.Remove(i);
            }
            db.SaveChanges();
            var likes = db.Likes.Where(x => x.ItemId == id).ToList();
            foreach (Like i in likes)
            {
                db.Likes.Remove(i);
            }
            db.SaveChanges();

            Item itms = db.Items.First(x => x.Id == id);
            db.Items.Remove(itms);
            db.SaveChanges();
            return itms;
        }
        /// <summary>
        /// Marking the entity Modified saves every mapped column from the passed object, not only
        /// the changed ones.
        /// </summary>
        public Item clickUpdated(Item i)
        {
            db.Entry(i).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
            return i;
        }
        public List<User> ViewUsers()
        {
            var thisUsers = db.Users.Where(x => x.Type == "User").ToList();
            return thisUsers;
        }

        /// <summary>
        /// Returns the same list as ViewUsers, all users whose Type is "User".
        /// </summary>
        public List<User> DeleteUser()
        {
            var thisUsers = db.Users.Where(x => x.Type == "User").ToList();
            return thisUsers;
        }

        public void DelUsers(int id)
        {

            User user = db.Users.First(x => x.Id == id);
            db.Users.Remove(user);
            db.SaveChanges();
        }

    }
}
