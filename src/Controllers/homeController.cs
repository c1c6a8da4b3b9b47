/*
 * Serves the shop's public pages, sign-up, login and logout, and the product list for one
 * category. Index and a successful non-admin login both load every category as the model and put
 * the three most-liked items in Session["pic"]. Login writes the shopper's name, picture and id to
 * the session, and Logout clears them. Sign-up stores the user with a hashed password, and login
 * checks the typed password against that hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MvcApplication2.Models;

namespace MvcApplication2.Controllers
{
    public class homeController : Controller
    {
        /// <summary>
        /// A single context per controller instance, which every action below queries.
        /// </summary>
        DatabaseEntities db = new DatabaseEntities();


        //to view all categories and the most liked items to user
        public ActionResult Index()
        {


            var choice = db.Catagories.ToList();
            // Items are sorted by like count, highest first, and only the first three are kept, so
            // five items with 9, 7, 7, 2 and 0 likes give those with 9, 7 and 7.
            var pic = db.Items.OrderByDescending(x => x.Likes.Count).Take(3).ToList();
            Session["pic"] = pic;
            return View(choice);
        }
        /// <summary>
        /// Answers JSON true when no user has this email, so the email is free, and false when it
        /// is already taken.
        /// </summary>
        public JsonResult CheckUserName(string Email)
        {
            var user = db.Users.FirstOrDefault(x=>x.Email == Email);
            if (user == null)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(false, JsonRequestBehavior.AllowGet);
        }
        //for About page view
        public ActionResult About()
        {
            return View();
        }
        //for Login page view
        public ActionResult Login()
        {
            return View();
        }
        //for Signup page view
        public ActionResult Signup()
        {
            return View();
        }
        //for Contact Page view
        public ActionResult Contact()
        {
            return View();
        }
        //for Product shop view
        public ActionResult Products()
        {

            return View();
        }
        //for Shop page view
        public ActionResult Shop()
        {

            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddInfo(User u)
        {
            if (ModelState.IsValid)
            {
                HttpPostedFileBase file = Request.Files["file"];
                try
                {
                    string fileName = Upload.Name(file);
                    file.SaveAs(Server.MapPath("~/Files/" + fileName));
                    u.Picture = "/Files/" + fileName;
                }
                catch (ArgumentException)
                {
                    // no picture chosen, or a file of another type: the default picture stays
                }
                // Passwords are compared in plain text before hashing; on a mismatch the code
                // falls through to the sign-up view with the error below.
                if (u.Password.Equals(u.Confirm_Password))
                {
                    u.Type = "User";
                    // Both fields get the same hash, so they still match after hashing.
                    u.Password = u.Confirm_Password = PasswordHash.Compute(u.Password);
                    db.Users.Add(u);
                    db.SaveChanges();
                    return View("~/Views/Home/Login.cshtml");
                }
                
            }
            // This is also reached when the model state is invalid, but the message is set only
            // when the two passwords differ.
            if (!Equals(u.Password, u.Confirm_Password))
            {
                ViewBag.ErrorMsg = "Password and Confirm Password should be same!";
            }
            return View("~/Views/Home/Signup.cshtml");
        }
        public ActionResult Logout()
        {

            Session["name"] = null;
            Session["image"] = null;
            Session["custId"] = null;
            var choice = db.Catagories.ToList();
            return View("~/Views/Home/Index.cshtml", choice);
        }

        public ActionResult check(string email, string pass)
        {
            User u;
            try
            {
                // ToList loads the users with this email so that PasswordHash.Matches runs in
                // memory. First throws InvalidOperationException when no user has the email or
                // none matches the password, so both cases show the same error.
                u = db.Users.Where(x => x.Email == email).ToList().First(x => PasswordHash.Matches(pass, x.Password));
                Session["image"] = u.Picture;
                Session["name"] = u.fName + " " + u.lName;
                Session["custId"] = u.Id;
            }
            catch (InvalidOperationException)
            {

                ViewBag.LoginError = "Wrong Email/Password!";
                return View("~/Views/Home/Login.cshtml");
            }
            if (u.Type == "Admin")
            {
                Session["image"] = u.Picture;
                Session["Aname"] = "Jane Doe";
                return View("~/Views/Admin/Admin.cshtml");
            }
            else
            {
                var choice = db.Catagories.ToList();
                var pic = db.Items.OrderByDescending(x => x.Likes.Count).Take(3).ToList();
                Session["pic"] = pic;
                return View("~/Views/Home/Index.cshtml", choice);
            }
           
        }

        public ActionResult ViewProducts(string type)
        {
            // Colors are taken from all items, not only the requested category.
            var colors = db.Items.Select(x => x.Color).Distinct().ToList();
            ViewBag.Color = colors;
            ViewBag.Type = type;
            var items = db.Items.Where(s => s.Catagory.Equals(type)).ToList();
            return View("~/Views/User/Products.cshtml", items);
        }

    }
}
