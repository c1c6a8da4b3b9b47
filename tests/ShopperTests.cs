/*
 * Walks a shopper's paths through the running site: information pages, sign-up and login,
 * browsing, search, likes, wishlist, cart, profile and messages. Items are saved directly through
 * DatabaseEntities under a category unique to the test instance. Each page is checked by text it
 * must or must not contain, and sometimes by the rows it leaves behind.
 */
using System;
using System.Linq;
using MvcApplication2.Models;
using Xunit;

namespace MvcApplication2.Tests
{
    public class ShopperTests
    {
        private readonly DatabaseEntities db = new DatabaseEntities();
        private readonly string type = Browser.Unique("Type");

        private Item Seed(string name, string color, int piece, int likes = 0)
        {
            // Every seeded item costs 10 with 5 in stock, figures the cart test relies on.
            var item = new Item { Name = name, Catagory = type, Color = color, Piece = piece, Price = 10, Quantity = 5, Picture = "/Files/" + name + ".jpg" };
            db.Items.Add(item);
            // The item is saved first, so item.Id is set before the likes refer to it.
            db.SaveChanges();
            for (var i = 0; i < likes; i++)
            {
                db.Likes.Add(new Like { CustId = 0, ItemId = item.Id, Like1 = 1 });
            }
            db.SaveChanges();
            return item;
        }

        [Fact]
        public void HomePageShowsCategoriesAndTheMostLiked()
        {
            // This category is stored by Seed's SaveChanges, together with the item.
            db.Catagories.Add(new Catagory { Name = type, Picture = "/Files/c.jpg" });
            var top = db.Likes.ToList().GroupBy(l => l.ItemId).Select(g => g.Count()).DefaultIfEmpty(0).Max();
            // With one more like than any other item, the favourite must show on the home page.
            Seed(type + "Favourite", "Red", 1, top + 1);
            var home = new Browser().Get("/");
            Assert.Contains("/Home/ViewProducts?type=" + type, home);
            Assert.Contains(type + "Favourite", home);
            string email;
            var shopper = Browser.Shopper(out email);
            Assert.Contains(type, shopper.Get("/User/ok"));
            Assert.Contains("Log in", shopper.Get("/Home/Logout"));
        }

        [Fact]
        public void InformationPagesRenderThroughTheLayout()
        {
            var browser = new Browser();
            foreach (var page in new[] { "/Home/About", "/Home/Contact", "/Home/Products", "/Home/Shop", "/User/Women", "/User/Man", "/User/Home" })
            {
                Assert.Contains("/Home/Signup", browser.Get(page));
            }
        }

        [Fact]
        public void SignUpChecksThePasswordsTheFieldsAndTheEmail()
        {
            var browser = new Browser();
            var email = Browser.Unique("new") + "@shop.example";
            // Mismatched passwords and then empty ones must be rejected, and neither may create
            // the account, since CheckUserName still answers true until the real sign-up.
            Assert.Contains("should be same", browser.SignUp(email, "pw", "other"));
            Assert.Contains("field-validation-error", browser.SignUp(email, "", ""));
            Assert.Contains("true", browser.Get("/Home/CheckUserName?Email=" + email));
            var login = browser.SignUp(email, "pw", "pw");
            Assert.Contains("/Home/check", login);
            Assert.Contains("false", browser.Get("/Home/CheckUserName?Email=" + email));
            var user = db.Users.First(u => u.Email == email);
            Assert.NotEqual("pw", user.Password);
            // The uploaded picture is served back with the body Browser.Post wrote, which starts
            // with "picture".
            Assert.StartsWith("picture", browser.Get(user.Picture));
            string other;
            Browser.Shopper(out other);
            // Both shoppers uploaded face.jpg, yet their stored picture names must differ.
            Assert.NotEqual(user.Picture, db.Users.First(u => u.Email == other).Picture);
            // A page file such as page.aspx, or no file at all, must still complete sign-up but
            // leave the default picture.
            foreach (var file in new[] { "page.aspx", "" })
            {
                var plain = Browser.Unique("new") + "@shop.example";
                Assert.Contains("/Home/check", browser.SignUp(plain, "pw", "pw", file));
                Assert.Equal("/images/Profile.jpg", db.Users.First(u => u.Email == plain).Picture);
            }
        }

        [Fact]
        public void LogInAndOut()
        {
            string email;
            var shopper = Browser.Shopper(out email);
            var home = shopper.Get("/User/ok");
            Assert.Contains("Ann Lee", home);
            Assert.Contains("_face.jpg", home);
            Assert.Contains("Wrong Email/Password!", new Browser().Post("/Home/check", "email=" + email + "&pass=wrong"));
            Assert.Contains("Log in", shopper.Get("/Home/Logout"));
            Browser.Admin();
        }

        [Fact]
        public void BrowseACategoryByPiecesAndColours()
        {
            Seed("Plain", "Blue", 1);
            Seed("Suit", "Black", 3);
            var browser = new Browser();
            var products = browser.Get("/Home/ViewProducts?type=" + type);
            // The & appears as &amp; because the link's query string is HTML-encoded in the page.
            Assert.Contains("/User/Colors?type=" + type + "&amp;color=Black", products);
            Assert.Contains("/User/Pieces?type=" + type + "&amp;pcs=3", products);
            var suits = browser.Get("/User/Pieces?type=" + type + "&pcs=3");
            Assert.Contains("Suit", suits);
            Assert.DoesNotContain("Plain", suits);
            Assert.Contains("Plain", browser.Get("/User/Colors?type=" + type + "&color=Blue"));
            Assert.Contains("Not found", browser.Get("/User/Colors?type=" + type + "&color=Pink"));
            Assert.Contains("Suit", browser.Get("/User/Continue?Catagory=" + type));
        }

        [Fact]
        public void SearchByWords()
        {
            var byName = Seed(Browser.Unique("Name"), "Grey", 1);
            var byColour = Seed("Coat", Browser.Unique("Colour"), 1);
            // The + signs decode to spaces, so the search gets three words: a name, a colour and
            // the category.
            var found = new Browser().Get("/User/Search?search=" + byName.Name + "+" + byColour.Color + "+" + type);
            Assert.Contains(byName.Name, found);
            Assert.Contains("Coat", found);
            Assert.Contains("Not found", new Browser().Get("/User/Search?search=" + Browser.Unique("none")));
        }

        [Fact]
        public void AnItemIsLikedOncePerShopper()
        {
            var item = Seed("Scarf", "Red", 1);
            string email;
            var shopper = Browser.Shopper(out email);
            Assert.Contains("value=\"" + item.Id + "\"", shopper.Get("/User/Shop/" + item.Id));
            shopper.Get("/User/Like/" + item.Id);
            shopper.Get("/User/Like/" + item.Id);
            // Two likes by the same shopper leave one Like row.
            Assert.Equal(1, db.Likes.Count(l => l.ItemId == item.Id));
        }

        [Fact]
        public void Wishlist()
        {
            var item = Seed("Gloves", "Red", 1);
            string email;
            var shopper = Browser.Shopper(out email);
            shopper.Get("/User/AddToWishlist/" + item.Id);
            Assert.Contains("RemoveFromWishlist/" + item.Id, shopper.Get("/User/MyWishlist"));
            Assert.DoesNotContain("RemoveFromWishlist/" + item.Id, shopper.Get("/User/RemoveFromWishlist/" + item.Id));
        }

        [Fact]
        public void CartAndCheckout()
        {
            var item = Seed("Boots", "Brown", 1);
            string email;
            var shopper = Browser.Shopper(out email);
            Assert.Contains("/User/Checkout", shopper.Get("/User/AddToCart?id=" + item.Id + "&qty=2"));
            // Adding two to the cart lowers the stock from 5 to 3; a fresh context reads the new
            // quantity.
            Assert.Equal(3, new DatabaseEntities().Items.First(i => i.Id == item.Id).Quantity);
            string other;
            // The carts are separate: a new shopper's total is 0, while this one's is 2 × 10 = 20.
            Assert.Contains("Total: 0", Browser.Shopper(out other).Get("/User/Checkout"));
            Assert.Contains("Total: 20", shopper.Get("/User/Checkout"));
        }

        [Fact]
        public void Profile()
        {
            string email;
            var shopper = Browser.Shopper(out email);
            var id = db.Users.First(u => u.Email == email).Id;
            Assert.Contains(email, shopper.Get("/User/userProf"));
            Assert.Contains("/User/UpdateProf", shopper.Get("/User/EditProf/" + id));
            var fields = "Id=" + id + "&Password=pw&Confirm_Password=pw&Type=User&fName=Anna&lName=Lee&Email=" + email + "&DOB=2000&Gender=F&Contact=9&Address=Road";
            var picture = Browser.Unique("new") + ".jpg";
            // The new picture gets an underscore-prefixed name, and the next post, with an empty
            // file input, must keep it.
            Assert.Contains("_" + picture, shopper.Post("/User/UpdateProf", fields, "file=" + picture));
            Assert.Contains("_" + picture, shopper.Post("/User/UpdateProf", fields.Replace("Anna", "Anne"), "file="));
            // A page file must not become the profile picture.
            Assert.DoesNotContain(".aspx", shopper.Post("/User/UpdateProf", fields, "file=page.aspx"));
            Assert.Contains("/images/Profile.jpg", shopper.Get("/User/removeProfPic/" + id));
            // The posted Type must leave the account an ordinary User.
            Assert.Equal("User", new DatabaseEntities().Users.First(u => u.Id == id).Type);
        }

        [Fact]
        public void MessagesToTheShop()
        {
            string email;
            var shopper = Browser.Shopper(out email);
            shopper.Get("/User/Messages");
            var message = Browser.Unique("Hello");
            Assert.Contains(message, shopper.Post("/User/SendMsg", "message=" + message));
            var id = db.UserMessages.First(m => m.message == message).Id;
            string other;
            var stranger = Browser.Shopper(out other);
            // Another shopper may not delete this message: the request fails, and Browser turns
            // that into an exception.
            Assert.ThrowsAny<Exception>(() => stranger.Get("/User/DelMsg?msgId=" + id));
            // The admin replies by message id; the shopper then sees the reply and can delete it,
            // and then the message.
            Browser.Admin().Post("/Admin/SendMsg", "msgId=" + id + "&message=Thanks " + message);
            Assert.Contains("Thanks " + message, shopper.Get("/User/msgs"));
            Assert.DoesNotContain("Thanks " + message, shopper.Get("/User/DelReply?msgId=" + id));
            Assert.DoesNotContain(message, shopper.Get("/User/DelMsg?msgId=" + id));
        }
    }
}
