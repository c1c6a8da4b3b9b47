/*
 * Exercises the administrator's pages on the running site. Each test logs in through
 * Browser.Admin, drives pages and forms by URL, and checks the returned HTML and the rows that
 * DatabaseEntities reads back. Names from Browser.Unique keep a test's rows apart from those of
 * other tests and runs.
 */
using System;
using System.Linq;
using MvcApplication2.Models;
using Xunit;

namespace MvcApplication2.Tests
{
    public class AdminTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own context; items it
        /// has already loaded keep their old values, which is why one check reads through a fresh
        /// context.
        /// </summary>
        private readonly DatabaseEntities db = new DatabaseEntities();
        private readonly Browser admin = Browser.Admin();

        [Fact]
        public void AdminPageAndLogout()
        {
            Assert.Contains("/Admin/Logout", admin.Get("/Admin/Admin"));
            Assert.Contains("Log in", admin.Get("/Admin/Logout"));
            // After logout the profile page must fail, which Browser.Read turns into a failed
            // assertion, caught here as any exception.
            Assert.ThrowsAny<Exception>(() => admin.Get("/User/userProf"));
        }

        [Fact]
        public void CategoryAddedWithAPictureAndDeletedWithItsItems()
        {
            var name = Browser.Unique("Hats");
            Assert.Contains("/Admin/Catagory", admin.Get("/Admin/AddCatagory"));
            admin.Post("/Admin/Catagory", "Name=" + name, "file=" + name + ".jpg");
            Assert.Contains("/Admin/DeleteItems?Catagory=" + name, admin.Get("/Admin/Delete"));
            // The saved picture must appear under a name ending in an underscore followed by the
            // uploaded file name.
            Assert.Contains("_" + name + ".jpg", admin.Get("/Admin/DelCatagory"));
            // Empty file2 and file3 values stand for inputs left without a file.
            admin.Post("/Admin/AddItem", "Catagory=" + name + "&Name=Cap", "file1=cap.jpg", "file2=", "file3=");
            var id = db.Catagories.First(c => c.Name == name).Id;
            // Deleting the category must drop it from the page and, as the next check reads, also
            // delete the Cap item filed under it.
            Assert.DoesNotContain(name, admin.Get("/Admin/DeleteCatagory/" + id));
            Assert.Empty(db.Items.Where(i => i.Catagory == name).ToList());
        }

        [Fact]
        public void ItemAddedUpdatedAndRemoved()
        {
            var type = Browser.Unique("Type");
            var pictures = new[] { "file1=" + type + "1.jpg", "file2=" + type + "2.jpg", "file3=" + type + "3.jpg" };
            Assert.Contains("/Admin/AddItem", admin.Get("/Admin/Add"));
            admin.Post("/Admin/AddItem", "Catagory=" + type + "&Name=Dress&Color=Red&Price=30&Quantity=2", pictures);
            var item = db.Items.First(i => i.Catagory == type);
            Assert.EndsWith("_" + type + "3.jpg", item.picture3);
            Assert.Contains("/Admin/Update/" + item.Id, admin.Get("/Admin/DeleteItems?Catagory=" + type));
            Assert.Contains("value=\"Dress\"", admin.Get("/Admin/Update/" + item.Id));
            // Only file2 carries a new picture, so the first and third stored pictures must stay
            // as they were, as the comparison below checks.
            var items = admin.Post("/Admin/clickUpdated", "Id=" + item.Id + "&Catagory=" + type + "&Name=Gown&Price=40", "file1=", "file2=" + type + "new.jpg", "file3=");
            Assert.Contains("Gown", items);
            // This needs a fresh context, because db still holds the item as it was loaded before
            // the update.
            var updated = new DatabaseEntities().Items.First(i => i.Id == item.Id);
            Assert.Equal(new[] { item.Picture, item.picture3 }, new[] { updated.Picture, updated.picture3 });
            Assert.EndsWith("_" + type + "new.jpg", updated.picture2);
            Assert.DoesNotContain("Gown", admin.Get("/Admin/Remove/" + item.Id));
        }

        [Fact]
        public void ShopperListedAndDeleted()
        {
            string email;
            Browser.Shopper(out email);
            Assert.Contains(email, admin.Get("/Admin/ViewUsers"));
            var id = db.Users.First(u => u.Email == email).Id;
            Assert.Contains("/Admin/DelUsers/" + id, admin.Get("/Admin/DeleteUser"));
            Assert.DoesNotContain(email, admin.Get("/Admin/DelUsers/" + id));
        }

        [Fact]
        public void MessageAnsweredAndDeleted()
        {
            string email;
            var shopper = Browser.Shopper(out email);
            var message = Browser.Unique("Question");
            shopper.Post("/User/SendMsg", "message=" + message);
            var id = db.AdminMessages.First(m => m.message == message).Id;
            // The answer page must still list the question. The shopper then sees the reply, and
            // deleting the reply and then the message removes each from the admin's pages.
            Assert.Contains(message, admin.Post("/Admin/SendMsg", "msgId=" + id + "&message=Answer " + message));
            Assert.Contains("Answer " + message, shopper.Get("/User/msgs"));
            Assert.DoesNotContain("Answer " + message, admin.Get("/Admin/DelReply?msgId=" + id));
            Assert.DoesNotContain(message, admin.Get("/Admin/DelMsg?msgId=" + id));
        }
    }
}
