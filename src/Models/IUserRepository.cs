/*
 * Contract for shopper-side reads and updates: item lookup by id, per-customer wishlists, profile
 * reads and edits, and item lists filtered by category, search text, piece count or color.
 */
using MvcApplication2.Models;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

namespace MvcApplication2.Models
{
    public interface IUserRepository
    {
        Item Shop(int id);
        List<Item> AddToWishlist(int id, int cusId);
        List<wishlist> MyWishlist(int cusId);
        List<wishlist> RemoveFromWishlist(int id, int cusId);
        User userProf(int Id);
        User EditProf(int id);
        User removeProfPic(int id);
        void UpdateProf(User u);
        List<Item> Continue([FromBody]string Catagory);
        List<Item> Search(string search);
        List<Item> Pieces(string type, int pcs);
        List<Item> Colors(string type, string color);
    }
}
