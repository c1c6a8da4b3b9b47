/*
 * Handles the admin pages: listing and adding items and categories, updating and removing items,
 * managing users, and replying to or deleting messages. Actions use two data paths: the injected
 * IAdminRepository for item and user work, and a DatabaseEntities context created per controller
 * for categories, messages and replies. Uploaded pictures are saved under ~/Files, and their
 * site-relative paths ("/Files/" plus the name from Upload.Name) are stored on the item or
 * category. Session holds the values that Logout clears and, during an item update, the item's
 * previous picture paths.
 */
namespace MvcApplication2.Controllers
{
    using MvcApplication2.Models;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    public class AdminController : Controller
    {
        /// <summary>
        /// Context owned by this controller instance; its changes only reach the database when
        /// SaveChanges is called.
        /// </summary>
        private DatabaseEntities db = new DatabaseEntities();

        private IAdminRepository repo;

        public AdminController(IAdminRepository obj)
        {
            repo = obj;
        }

        public ActionResult Admin()
        {
            return View();
        }

        public ActionResult Delete()
        {
            List<Catagory> cat = db.Catagories.ToList();
            return View(cat);
        }

        public ActionResult Add()
        {
            List<Catagory> cat = db.Catagories.ToList();
            return View(cat);
        }

        public ActionResult Update(int id)
        {
            Item i = repo.Update(id);
            return View(i);
        }

        /// <summary>
        /// Saves up to three posted files, in posting order, as Picture, picture2 and picture3;
        /// with one file, only Picture is set. The item is added through the repository even if a
        /// save fails, and the Add view is shown again with the category list.
        /// </summary>
        public ActionResult AddItem(Item it)
        {
            
            try
            {
                //file 1
                if (Request.Files.Count > 0)
                {
                    var uploadedFile = Request.Files[0];
                    var fileName = Upload.Name(uploadedFile);
                    uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                    //filepath
                    it.Picture = "/Files/" + fileName;
                }

                //file 2
                if (Request.Files.Count > 1)
                {
                    var uploadedFile = Request.Files[1];
                    var fileName = Upload.Name(uploadedFile);
                    uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                    //filepath
                    it.picture2 = "/Files/" + fileName;
                }

                //file 3
                if (Request.Files.Count > 2)
                {
                    var uploadedFile = Request.Files[2];
                    var fileName = Upload.Name(uploadedFile);
                    uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                    //filepath
                    it.picture3 = "/Files/" + fileName;
                }
            }
            catch (Exception ex)
            {
                db.SaveChanges();
            }
            repo.AddItem(it);
            List<Catagory> cat = db.Catagories.ToList();
            return View("~/Views/Admin/Add.cshtml", cat);
        }

        /// <summary>
        /// Stores the same text twice, as an AdminReply and a UserReply for the message. Each has
        /// userID 0 and its own timestamp, and each insert is saved before the method returns to
        /// the message list.
        /// </summary>
        public ActionResult SendMsg(int msgId, string message)
        {

            AdminReply admin = new AdminReply();
            admin.userID = 0;
            admin.date = DateTime.Now;
            admin.messageID = msgId;
            admin.Reply = message;
            db.AdminReplies.Add(admin);
            db.SaveChanges();

            UserReply user = new UserReply();
            user.Reply = message;
            user.userID = 0;
            user.messageID = msgId;
            user.date = DateTime.Now;
            db.UserReplies.Add(user);
            db.SaveChanges();
            return RedirectToAction("msgs", "Admin");
        }

        public ActionResult msgs()
        {
            List<AdminMessage> msgs = db.AdminMessages.ToList();
            return View("~/Views/Admin/aMessages.cshtml", msgs);

        }

        public ActionResult Logout()
        {
            // Sets every session value used by these pages to null before redirecting to the home
            // index.
            Session["name"] = null;
            Session["Aname"] = null;
            Session["image"] = null;
            Session["type"] = null;
            Session["custId"] = null;
            List<Catagory> cat = db.Catagories.ToList();
            return RedirectToAction("index", "Home", new { cat });
        }

        public ActionResult DeleteItems(Item i)
        {
            List<Item> m = repo.DeleteItems(i);
            return View(m);
        }


        public ActionResult Remove(int id)
        {
            Item i = repo.Remove(id);
            // The removed item is passed as route values, so its properties go into the redirect
            // query string.
            return RedirectToAction("DeleteItems", "Admin", i);

        }

        public ActionResult clickUpdated(Item i)
        {
            // First throws if no item has this Id. The stored picture paths are kept in Session so
            // each file step below can fall back to them.
            Item it = db.Items.First(x => x.Id == i.Id);
            Session["pic"] = it.Picture;
            Session["pic1"] = it.picture2;
            Session["pic2"] = it.picture3;

            //file 1
            try
            {
                // If fewer files were posted, indexing throws and the catch keeps the old path.
                // For example, with one upload, picture2 and picture3 keep their stored values.
                var uploadedFile = Request.Files[0];
                var fileName = Upload.Name(uploadedFile);
                uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                //filepath
                i.Picture = "/Files/" + fileName;
            }
            catch (Exception ex)
            {
                i.Picture = (String)Session["pic"];
                db.SaveChanges();
            }

            //file 2
            try
            {
                var uploadedFile = Request.Files[1];
                var fileName = Upload.Name(uploadedFile);
                uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                //filepath
                i.picture2 = "/Files/" + fileName;
            }
            catch (Exception ex)
            {
                i.picture2 = (String)Session["pic1"];
                db.SaveChanges();
            }

            //file 3
            try
            {
                var uploadedFile = Request.Files[2];
                var fileName = Upload.Name(uploadedFile);
                uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                //filepath
                i.picture3 = "/Files/" + fileName;
            }
            catch (Exception ex)
            {
                i.picture3 = (String)Session["pic2"];
                db.SaveChanges();
            }
            // The merged item is handed to the repository, with new paths where files were posted
            // and old ones otherwise.
            Item updated = repo.clickUpdated(i);
            return RedirectToAction("DeleteItems", "Admin", updated);


        }

        public ActionResult ViewUsers()
        {
            List<User> users = repo.ViewUsers();
            return View(users);
        }

        public ActionResult DeleteUser()
        {
            List<User> users = repo.DeleteUser();
            return View(users);
        }

        public ActionResult DelUsers(int id)
        {
            repo.DelUsers(id);
            // DeleteUser we are using that function again.
            return RedirectToAction("DeleteUser", "Admin");
        }

        public ActionResult AddCatagory()
        {
            return View();
        }

        public ActionResult Catagory(Catagory c)
        {
           
            try
            {
                // Every posted file is saved, but each pass overwrites Picture, so the last file
                // wins: with two files, Picture holds the second file's path.
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    var uploadedFile = Request.Files[i];
                    var fileName = Upload.Name(uploadedFile);
                    uploadedFile.SaveAs(Server.MapPath("~/Files/" + fileName));

                    //filepath
                    c.Picture = "/Files/" + fileName;
                }
            }
            catch (Exception ex)
            {
            }
            // The category is added even if a save failed, with whatever Picture it had by then.
            db.Catagories.Add(c);
            db.SaveChanges();
            return View("~/Views/Admin/AddCatagory.cshtml");
        }


        public ActionResult DelCatagory()
        {
            List<Catagory> cat = db.Catagories.ToList();
            return View(cat);
        }

        public ActionResult DeleteCatagory(int id)
        {
            // The name is read before removal because items link to their category by this name,
            // not by Id. First throws if the id is unknown.
            Catagory cat = db.Catagories.First(x => x.Id == id);
            string type = cat.Name;

            db.Catagories.Remove(cat);
            db.SaveChanges();

          
            // deleting its items with their likes and wishlist entries
            List<Item> i = db.Items.Where(x => x.Catagory == type).ToList();
            foreach (Item j in i)
            {
                repo.Remove(j.Id);
            }
            List<Catagory> cats = db.Catagories.ToList();
            return View("~/Views/Admin/DelCatagory.cshtml", cats);
        }

        public ActionResult DelMsg(int msgId)
        {
            // First throws if no message has this id. The list is reloaded after saving, so the
            // view omits the deleted message.
            AdminMessage m = db.AdminMessages.First(x => x.Id == msgId);
            db.AdminMessages.Remove(m);
            db.SaveChanges();
            List<AdminMessage> msgs = db.AdminMessages.ToList();
            return View("~/Views/Admin/aMessages.cshtml", msgs);
        }

        public ActionResult DelReply(int msgId)
        {
            // Removes only the first reply whose messageID matches. First throws when the message
            // has no reply.
            AdminReply re = db.AdminReplies.First(x => x.messageID == msgId);
            db.AdminReplies.Remove(re);
            db.SaveChanges();
            List<AdminMessage> msgs = db.AdminMessages.ToList();
            return View("~/Views/Admin/aMessages.cshtml", msgs);
        }
    }

}
