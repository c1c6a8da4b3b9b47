/*
 * Handles a shopper's requests: messages, wishlist, profile, product browsing, likes, and a cart
 * kept in session until checkout. Every action that reads Session["custId"] casts it to int, so it
 * expects a signed-in customer. Wishlist, profile, search and filter work goes through the
 * injected repository, while messages, cart, receipts and likes use the controller's own
 * DatabaseEntities context. AddToCart stamps each cart line with the next receipt Count, and
 * Checkout uses that same Count to pick out the receipts it just saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.IO;
using MvcApplication2.Models;

namespace MvcApplication2.Controllers
{
    public class UserController : Controller
    {
        DatabaseEntities db = new DatabaseEntities();
        /// <summary>
        /// The cart lives in Session["cart"] and is created as an empty list on first access, so it
        /// lasts across requests until Checkout clears it.
        /// </summary>
        List<Receipt> rpt { get { return (List<Receipt>)(Session["cart"] ?? (Session["cart"] = new List<Receipt>())); } }
        IUserRepository repo;
        /// <summary>
        /// Set by Like when the customer has already liked the item; it is never reset inside Like.
        /// </summary>
        bool flag;
        public UserController(IUserRepository obj)
        {
            repo = obj;
        }
        /// <summary>
        /// Saves the text twice, as a UserMessage and as an AdminMessage with the same user and
        /// text, then redirects to msgs so the list is reloaded.
        /// </summary>
        public ActionResult SendMsg(string message)
        {
            UserMessage msg = new UserMessage();
            msg.userID = (int)Session["custId"];
            msg.date = DateTime.Now;
            msg.message = message;
            db.UserMessages.Add(msg);
            db.SaveChanges();
            AdminMessage m = new AdminMessage();
            m.message = message;
            m.userID = (int)Session["custId"];
            m.date = DateTime.Now;
            db.AdminMessages.Add(m);
            db.SaveChanges();
            return RedirectToAction("msgs", "User");
        }

        public ActionResult msgs()
        {
            int Id = (int)Session["custId"];
            List<UserMessage> my = db.UserMessages.Where(x => x.userID == Id).ToList();
            return View("~/Views/User/Messages.cshtml", my);
        }
        public ActionResult Shop(int id)
        {
            Item it = repo.Shop(id);
            return View("~/Views/User/Shop.cshtml", it);
        }
        public ActionResult AddToWishlist(int id)
        {
            int cust = (int)Session["custId"];
            List<Item> item = repo.AddToWishlist(id, cust);
            return View("~/Views/User/Products.cshtml", item);
        }
        public ActionResult MyWishlist()
        {
            int cust = (int)Session["custId"];
            List<wishlist> item = repo.MyWishlist(cust);
            return View("~/Views/User/MyWishlist.cshtml", item);
        }
        public ActionResult RemoveFromWishlist(int id)
        {
            int cust = (int)Session["custId"];
            List<wishlist> item = repo.RemoveFromWishlist(id, cust);
            return View("~/Views/User/MyWishlist.cshtml", item);
        }
        public ActionResult AddToCart(int id, int qty)
        {
            int cust = (int)Session["custId"];
            // First throws when no item has this id.
            Item it = db.Items.First(x => x.Id == id);
            Receipt rec = new Receipt();
            rec.ItemId = id;
            rec.Total = qty * it.Price;
            rec.Quantity = qty;
            rec.Date = DateTime.Now;
            // The loop keeps the Count of the last receipt returned, so the new line gets that
            // value plus one; if the last stored Count is 4, this cart line gets 5.
            var temp = db.Receipts.ToList();
            int co = 0;
            foreach (Receipt r in temp)
            {
                co = (int)r.Count;
            }
            rec.Count = co + 1;
            rec.CustId = cust;
            rec.Picture = it.Picture;
            rpt.Add(rec);
            Item i = db.Items.First(x => x.Id == id);
            // Stock is lowered only when the item's quantity is not zero; the line is added to the
            // cart either way.
            if (i.Quantity != 0 || i.Quantity > 0)
            {
                i.Quantity = i.Quantity - qty;
                db.Entry(i).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
            }

            return View(it);
        }

        public ActionResult userProf()
        {
            int cust = (int)Session["custId"];
            User us = repo.userProf(cust);
            return View("~/Views/User/userProf.cshtml", us);
        }
        public ActionResult EditProf(int id)
        {
            User us = repo.EditProf(id);
            return View(us);
        }
        public ActionResult removeProfPic(int id)
        {
            User user = repo.removeProfPic(id);
            Session["image"] = "/images/Profile.jpg";
            return View("~/Views/User/userProf.cshtml",user);
        }
        /// <summary>
        /// Each uploaded file is saved under ~/Files, and Picture ends up pointing at the last one.
        /// If any step throws, Picture falls back to the session image and the user is saved here
        /// as modified. The repository update runs on both paths.
        /// </summary>
        public ActionResult UpdateProf(User u)
        {
            try
            {
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    var file = Request.Files[i];
                    string fileName = Upload.Name(file);
                    file.SaveAs(Server.MapPath("~/Files/" + fileName));
                    u.Picture = "/Files/" + fileName;
                }
            }
            catch (Exception)
            {
                u.Picture = (string)Session["image"];
                db.Entry(u).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
            }
            repo.UpdateProf(u);
            // The session image and display name are refreshed so later pages show the new values.
            Session["image"] = u.Picture;
            Session["name"] = u.fName + " " + u.lName;
            return View("~/Views/User/userProf.cshtml", u);
        }
        public ActionResult Continue([System.Web.Http.FromBody]string Catagory)
        {
            List<Item> item = repo.Continue(Catagory);
            return View("~/Views/User/Products.cshtml", item);
        }
        public ActionResult Checkout()
        {

            int c = -1;
            int ii = -99;
            int cusid= (int)Session["custId"];
            // As in AddToCart, c ends as the Count of the last stored receipt, read before the
            // cart is saved, so c + 1 matches the Count stamped on these cart lines. If no
            // receipts exist, c stays -1.
            var temp = db.Receipts.ToList();
            foreach (Receipt r in temp)
            {
                ii = (int)r.CustId;
                c = (int)r.Count;
            }
           
            int totalSum=0;
            foreach (Receipt r in rpt)
            {
                db.Receipts.Add(r);
                // The sum uses the Totals already computed as quantity times price.
                totalSum += (int)r.Total;
            }
            db.SaveChanges();
            ViewBag.total = totalSum;

            ViewBag.date = DateTime.Now;
            // The cart is emptied only after its lines have been saved.
            rpt.Clear();
            // With no earlier receipts, every receipt of the customer is shown; otherwise only
            // those of this checkout's Count are shown.
            if (c == -1 || ii==-99)
            {
                List<Receipt> rpts = db.Receipts.Where(x => x.CustId == cusid).ToList();
                return View("~/Views/User/Receipt.cshtml", rpts);
            }
            else
            {
                List<Receipt> rpts = db.Receipts.Where(x => x.CustId == cusid && x.Count == c+1).ToList();
                return View("~/Views/User/Receipt.cshtml", rpts);
            }
        }
        public ActionResult ok()
        {
            var catagories = db.Catagories.ToList();
            return View("~/Views/Home/Index.cshtml", catagories);
        }
        /// <summary>
        /// An empty result shows the NotFound view; Pieces and Colors below do the same.
        /// </summary>
        public ActionResult Search(string search)
        {
            List<Item> item = repo.Search(search);
            if (item.Count == 0)
            {
                return View("~/Views/User/NotFound.cshtml");
            }
            return View("~/Views/User/Search.cshtml", item);
        }
        public ActionResult Women()
        {
            return View();
        }
        public ActionResult Man()
        {
            return View();
        }
        public ActionResult Home()
        {
            return View();
        }
        public ActionResult Pieces(string type,int pcs)
        {
            List<Item> item = repo.Pieces(type, pcs);
            if (item.Count == 0)
            {
                return View("~/Views/User/NotFound.cshtml");
            }
            return View("~/Views/User/Products.cshtml", item);
        }
        public ActionResult Colors(string type, string color)
        {
            List<Item> item = repo.Colors(type, color);
            if (item.Count == 0)
            {
                return View("~/Views/User/NotFound.cshtml");
            }
            return View("~/Views/User/Products.cshtml", item);
        }
        public ActionResult Like(int id)
        {
            int cus = (int)(Session["custId"]);
            // A Like row is added only when none exists for this customer and item.
            List<Like> likes = db.Likes.Where(s=>s.CustId==cus).ToList();
            foreach(Like l in likes)
            {
                if(l.ItemId==id)
                {
                    flag = true;
                }
            }
            if(!flag)
            {
                Like CustLikes = new Like();
                CustLikes.CustId = cus;
                CustLikes.ItemId = id;
                CustLikes.Like1 = 1;
                db.Likes.Add(CustLikes);
                db.SaveChanges();
            }
            Item it = db.Items.First(x => x.Id == id);
            // After liking, the page shows every item in the liked item's category.
            var items = db.Items.Where(x => x.Catagory == it.Catagory).ToList();
            return View("~/Views/User/Products.cshtml", items);
        }
        public ActionResult Messages()
        {
            int Id = (int)Session["custId"];
            return View();
        }
        public ActionResult DelMsg(int msgId)
        {
            int Id = (int)Session["custId"];
            // Matching on both ids means a customer can delete only their own messages; First
            // throws when there is no match.
            UserMessage msgg = db.UserMessages.First(x => x.Id == msgId && x.userID == Id);

            db.UserMessages.Remove(msgg);
            db.SaveChanges();

            List<UserMessage> my = db.UserMessages.Where(x => x.userID == Id).ToList();
            return View("~/Views/User/Messages.cshtml", my);
        }
        public ActionResult DelReply(int msgId)
        {
            int Id = (int)Session["custId"];
            // Only checks that the message exists and belongs to this customer, since First throws
            // otherwise; then the first reply to that message is removed.
            db.UserMessages.First(x => x.Id == msgId && x.userID == Id);
            UserReply msgg = db.UserReplies.First(x => x.messageID == msgId);

            db.UserReplies.Remove(msgg);
            db.SaveChanges();

            List<UserMessage> my = db.UserMessages.Where(x => x.userID == Id).ToList();
            return View("~/Views/User/Messages.cshtml", my);
        }
    }
}
