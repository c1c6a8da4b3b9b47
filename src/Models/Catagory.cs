/*
 * A product category with a name and picture, listed on the home page.
 */
using System.Web;

namespace MvcApplication2.Models
{
    public class Catagory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Picture { get; set; }
    }
}
