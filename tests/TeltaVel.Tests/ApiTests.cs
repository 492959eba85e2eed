/*
 * One test drives the program's HTTP API end to end on a new data folder: it frees a loopback
 * port, starts TeltaVelAPI on it and sends JSON through an HttpClient based at /api/. It creates
 * and updates a customer through ClientAPI, then posts invoices through FactureAPI and checks them
 * both over HTTP and directly through DB, fetches one as a PDF, deletes it and checks which posts
 * are refused. The steps build on each other: later posts reuse the customer reference and the
 * invoice object made earlier. The "DB" collection keeps it from running in parallel with
 * DataLayerTests, which also switch MySettings.Instance and the data folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TeltaVel.API;
using TeltaVel.Classes;
using Xunit;

namespace TeltaVel.Tests
{
    [Collection("DB")]
    public class ApiTests
    {
        [Fact]
        public async Task CustomersAndInvoicesOverHttp()
        {
            TestData.UseNewDataFolder();
            // The PDFs requested further down are drawn from a template, so one is installed
            // before the API starts.
            TemplateManager.InstallTemplate(DocumentTests.Ezf.Value);
            // Port 0 makes the system pick a free port; the listener is stopped at once so the API
            // can bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // The HttpClient base address below is built from this value, and the API is created
            // and started only after it is set.
            MySettings.Instance.APIPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            using (var api = new TeltaVelAPI())
            using (var http = new HttpClient { BaseAddress = new Uri("http://localhost:" + MySettings.Instance.APIPort + "/api/") })
            {
                api.start();
                var posted = new ClientAPIModel { Name = "Acme", Address = "1 Main St", Country = "BE", VAT = "BE0123456789" };
                // The POST answers with the new customer's reference as a JSON string; every later
                // customer request and the invoices use it as id.
                string cref = await (await http.PostAsJsonAsync("ClientAPI", posted)).Content.ReadAsAsync<string>();
                var read = await (await http.GetAsync("ClientAPI/" + cref)).Content.ReadAsAsync<ClientAPIModel>();
                Assert.Equal((cref, "Acme", "1 Main St", "BE", "BE0123456789"), (read.id, read.Name, read.Address, read.Country, read.VAT));
                // The PUT carries only id and Address, and the next read still expects Name
                // "Acme", so fields left unset must not overwrite stored ones.
                Assert.True((await http.PutAsJsonAsync("ClientAPI", new ClientAPIModel { id = cref, Address = "2 High Street" })).IsSuccessStatusCode);
                read = await (await http.GetAsync("ClientAPI/" + cref)).Content.ReadAsAsync<ClientAPIModel>();
                Assert.Equal(("Acme", "2 High Street"), (read.Name, read.Address));

                // Read before posting: an invoice sent without id must come back with exactly this
                // next reference.
                string next = DB.GetNextFactureRef(TypeFacture.Facture);
                // The customer is given only by id and name; the saved invoice is expected to
                // carry the stored address "2 High Street", so the customer is looked up by
                // reference.
                var invoice = new FactureAPIModel
                {
                    Customer = new ClientAPIModel { id = cref, Name = "Acme" },
                    currency = "USD",
                    Products = new List<ProductAPIModel>
                    {
                        new ProductAPIModel { Name = "Widget", Quantity = 2, PPU = 10m, VAT = 21 },
                        new ProductAPIModel { Name = "Service", Quantity = 1, PPU = 100m, VAT = 6 }
                    }
                };
                Assert.Equal(next, await (await http.PostAsJsonAsync("FactureAPI", invoice)).Content.ReadAsAsync<string>());
                Facture saved = DB.GetFactureByRef(next);
                Assert.Equal((cref, "Acme", "2 High Street", "USD"), (saved.RefClient, saved.Name, saved.Address, saved.Currency.AlphabeticCode));
                // Quantity, PPU and VAT come back as Qty, Price and TauxTVA, one line per product
                // in posting order.
                Assert.Equal(new[] { ("Widget", 2m, 10m, 21m), ("Service", 1m, 100m, 6m) }, saved.Produits.Select(p => (p.Name, p.Qty, p.Price, p.TauxTVA)));
                Assert.Contains(next, await (await http.GetAsync("FactureAPI")).Content.ReadAsAsync<string[]>());

                // The PDF is fetched by the invoice's numeric Id, not its reference; "%PDF" is the
                // signature every PDF file opens with.
                var pdf = await http.GetAsync("FactureAPI/" + saved.Id);
                Assert.Equal(HttpStatusCode.OK, pdf.StatusCode);
                Assert.Equal("%PDF", Encoding.ASCII.GetString(await pdf.Content.ReadAsByteArrayAsync(), 0, 4));

                // A given reference is used once; an unknown customer reference is refused.
                invoice.id = "API-7";
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsJsonAsync("FactureAPI", invoice)).StatusCode);
                Assert.Equal(2, DB.GetFactureByRef("API-7").Produits.Count);
                Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsJsonAsync("FactureAPI", invoice)).StatusCode);
                // A customer not in the file: the invoice is still drawn as a PDF.
                invoice.id = "API-8";
                // A customer with no id at all is accepted, unlike the unknown id "nobody" further
                // down, which is refused.
                invoice.Customer = new ClientAPIModel { Name = "Walk-in" };
                Assert.Equal(HttpStatusCode.OK, (await http.PostAsJsonAsync("FactureAPI", invoice)).StatusCode);
                Assert.Equal(HttpStatusCode.OK, (await http.GetAsync("FactureAPI/" + DB.GetFactureByRef("API-8").Id)).StatusCode);
                invoice.id = null;
                invoice.Customer.id = "nobody";
                Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsJsonAsync("FactureAPI", invoice)).StatusCode);

                // Deleting also goes by numeric Id; GetFacture then gives null.
                Assert.True((await http.DeleteAsync("FactureAPI/" + saved.Id)).IsSuccessStatusCode);
                Assert.Null(DB.GetFacture(saved.Id));

                invoice.Products.Clear();
                Assert.Equal(HttpStatusCode.BadRequest, (await http.PostAsJsonAsync("FactureAPI", invoice)).StatusCode);
            }
        }
    }
}
