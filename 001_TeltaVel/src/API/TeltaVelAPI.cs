using Microsoft.Owin.Hosting;
using System;
using System.Net.Http;
using System.Web.Http;

namespace TeltaVel.API
{
    class TeltaVelAPI : IDisposable
    {
        String baseAddress = "http://localhost:9000/";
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
