/*
 * Hosts the Web API on localhost at the port from MySettings: start launches OWIN with Startup,
 * and Dispose stops it, doing nothing if start never ran.
 */
using Microsoft.Owin.Hosting;
using System;
using System.Net.Http;
using System.Web.Http;
using TeltaVel.Classes;

namespace TeltaVel.API
{
    class TeltaVelAPI : IDisposable
    {
        String baseAddress = "http://localhost:" + MySettings.Instance.APIPort + "/";
        private IDisposable instance;



        public void start()
        {
            this.instance = WebApp.Start<Startup>(url: baseAddress);
        }

        public void Dispose()
        {
            if(this.instance != null)
                instance.Dispose();
        }
    }


}
