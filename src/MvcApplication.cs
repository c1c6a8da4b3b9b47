/*
 * Sets up the web application at startup by registering areas, Web API configuration, global
 * filters, MVC routes and script and style bundles.
 */
using System.Data.Entity;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MvcApplication2.Models;


namespace MvcApplication2
{
    public  class MvcApplication : System.Web.HttpApplication
    {

        /// <summary>
        /// Runs once when the application starts, before any request is handled, so routes and
        /// filters are in place for the first request.
        /// </summary>
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            WebApiConfig.Register(System.Web.Http.GlobalConfiguration.Configuration);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            BundleConfig.RegisterBundles(System.Web.Optimization.BundleTable.Bundles);
        }
    }

}
