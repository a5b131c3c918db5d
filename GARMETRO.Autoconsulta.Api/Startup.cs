/*
 * The program's start: self-hosts the API on OWIN's HttpListener at the address in App.config,
 * with the controller's attribute routes and the route api/{controller}/{action}.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Web.Http;
using Microsoft.Owin.Hosting;
using Owin;

namespace GARMETRO.Autoconsulta.Api
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            var config = new HttpConfiguration();
            config.MapHttpAttributeRoutes();
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}");
            app.UseWebApi(config);
        }

        public static void Main()
        {
            string url = ConfigurationManager.AppSettings["GARMETRO.Api.Url"];
            using (WebApp.Start<Startup>(url))
            {
                Console.WriteLine("Escuchando en " + url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
