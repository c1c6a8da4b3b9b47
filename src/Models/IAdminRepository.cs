/*
 * Contract for admin operations on items and users: adding, looking up, updating and deleting
 * items, and listing and deleting users.
 */
using MvcApplication2.Models;
using System.Collections.Generic;
using System.Web;

namespace MvcApplication2.Models
{
    public interface IAdminRepository
    {
        void AddItem(Item it);
        Item Update(int id);
        List<Item>DeleteItems(Item i);
        Item Remove(int id);
        Item clickUpdated(Item i);
        List<User> ViewUsers();
        List<User> DeleteUser();
        void DelUsers(int id);
    }
}
