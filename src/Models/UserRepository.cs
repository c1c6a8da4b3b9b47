/*
 * Serves shopper requests through one Entity Framework context kept for the repository's lifetime:
 * lookups by id, wishlist add and remove, profile edits, and item lists filtered by category,
 * words, piece count or color. Lookups use First, so a missing id throws instead of returning
 * null. Writes call SaveChanges at once, and removing from a wishlist queries the customer's list
 * again after saving, so the returned list shows the change.
 */
using MvcApplication2.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;

namespace MvcApplication2.Models
{
    public class UserRepository:IUserRepository
    {
        private DatabaseEntities db = new DatabaseEntities();
        /// <summary>
        /// Only AddToWishlist sets this, and it resets it at the start of each call; it records
        /// whether the item is already on the customer's list.
        /// </summary>
        bool flag;
       
        public Item Shop(int id)
        {
            Item item = db.Items.First(x => x.Id == id);
            return item;
        }
        /// <summary>
        /// Adds the item to the customer's wishlist unless it is already there, copying the item's
        /// picture onto the new row. It then returns every item in the same category, whether or
        /// not a row was added.
        /// </summary>
        public List<Item> AddToWishlist(int id, int cusId)
        {
            Item it = db.Items.First(x => x.Id == id);
            flag = false;
            List<wishlist> wish = db.wishlists.Where(x => x.custId == cusId).ToList();
            foreach (wishlist w in wish)
            {
                if (w.itemId == id)
                {
                    flag = true;
                }
            }
            if (!flag)
            {
                wishlist w = new wishlist();
                w.Picture = it.Picture;
                w.custId = cusId;
                w.itemId = id;
                db.wishlists.Add(w);
                db.SaveChanges();
            }
            List<Item> items = db.Items.Where(x => x.Catagory.Equals(it.Catagory)).ToList();
            return items;
        }
        public List<wishlist> MyWishlist(int cusId)
        {
            List<wishlist> wishes = db.wishlists.Where(x => x.custId == cusId).ToList();
            return wishes;
        }
        public List<wishlist> RemoveFromWishlist(int id, int cusId)
        {
            // First throws if the customer has no row for this item, so in that case nothing is
            // removed or saved.
            wishlist w = db.wishlists.First(x => x.itemId == id && x.custId == cusId);
            db.wishlists.Remove(w);
            db.SaveChanges();
            List<wishlist> wishes = db.wishlists.Where(x => x.custId == cusId).ToList();
            return wishes;
        }
        public User userProf(int Id)
        {
            User user = db.Users.First(x => x.Id == Id);
            return user;
        }
        public User EditProf(int id)
        {
            User u = db.Users.First(x => x.Id == id);
            return u;
        }
        public User removeProfPic(int id)
        {
            User u = db.Users.First(x => x.Id == id);
            // Replaces the picture path with the default profile image and marks the entity
            // Modified before saving.
            u.Picture = "/images/Profile.jpg";
            db.Entry(u).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();
            return u;
        }
        public void UpdateProf(User u)
        {
            User existing = db.Users.First(x => x.Id == u.Id);
            // Copies the stored Type onto the posted user (which changes u itself) before
            // SetValues overwrites the tracked row. A submitted form therefore cannot change Type,
            // and every other scalar value comes from u.
            u.Type = existing.Type;
            db.Entry(existing).CurrentValues.SetValues(u);
            db.SaveChanges();
        }
        public List<Item> Continue([FromBody]string Catagory)
        {
            List<Item> terms=db.Items.Where(x=>x.Catagory.Equals(Catagory)).ToList();
            return terms;
        }
        public List<Item> Search(string search)
        {
            List<Item> terms = new List<Item>();
            
             // Trimming and then splitting on one or more spaces turns "  red   shirt " into "red"
             // and "shirt". Each word is matched on its own against name, color and category.
             string[] words=Regex.Split(search.Trim(), " +");
             foreach (string w in words)
             {
                 List<Item> term = db.Items.Where(s => s.Name.Contains(w) || s.Color.Contains(w) || s.Catagory.Contains(w)).ToList();
                 for (int i = 0; i < term.Count;i++ )
                 {
                     terms.Add(term[i]);
                 }
             }          
              // Matches from all words are added to one list, so an item that matches both "red"
              // and "shirt" is added twice before Distinct removes the repeat.
              return terms.Distinct().ToList();
        }
        public List<Item> Pieces(string type, int pcs)
        {
            List<Item> items = db.Items.Where(x => x.Catagory.Equals(type) && x.Piece == pcs).ToList();
            return items;
        }
        public List<Item> Colors(string type, string color)
        {
            List<Item> items = db.Items.Where(x => x.Catagory.Equals(type) && x.Color.Equals(color)).ToList();
            return items;
        }
    }
}
