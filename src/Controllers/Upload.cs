using System;
using System.IO;
using System.Linq;
using System.Web;

namespace MvcApplication2.Controllers
{
    // Names an uploaded picture for ~/Files: a new name each upload, so none replaces another's,
    // and pictures only, so that no upload lands there as a page the server would run.
    public static class Upload
    {
        static readonly string[] pictures = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        public static string Name(HttpPostedFileBase file)
        {
            if (file == null || !pictures.Contains(Path.GetExtension(file.FileName).ToLowerInvariant()))
            {
                throw new ArgumentException("Not a picture");
            }
            return Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(file.FileName);
        }
    }
}
