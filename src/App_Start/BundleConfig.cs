/*
 * Registers a single script bundle, ~/bundles/jqueryval, that lists jQuery, jQuery Validation and
 * its unobtrusive adapter from node_modules, in that order.
 */
namespace MvcApplication2
{
    using System.Web.Optimization;

    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                "~/node_modules/jquery/dist/jquery.min.js",
                "~/node_modules/jquery-validation/dist/jquery.validate.min.js",
                "~/node_modules/jquery-validation-unobtrusive/dist/jquery.validate.unobtrusive.min.js"));
        }
    }
}
