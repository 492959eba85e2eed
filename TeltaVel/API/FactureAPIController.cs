/*
 * Serves invoices over Web API and configures the OWIN pipeline that routes requests to the
 * controllers. Get without an id lists every reference. Get with an id renders the record to a PDF
 * through MyUtils.GeneratePDF and streams that file back as a download. Post validates a
 * FactureAPIModel, starts from an existing or blank customer, and copies customer details and each
 * product line into a new Facture. It then picks a reference and saves through DB. Startup
 * registers the route table and is the type handed to the OWIN host.
 */
using TeltaVel.Classes;
using NMoneys;
using Owin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;

namespace TeltaVel.API
{

    [RoutePrefix("factures")]
    public class FactureAPIController : ApiController
    {
        // GET: factures
        public IEnumerable<string> Get()
        {
            return DB.GetFactures().Select(f => f.RefFacture);
        }

        /// <summary>
        /// The id here is the numeric key given to DB.GetFacture, not the string reference that the
        /// list action returns; it answers 404 when nothing matches.
        /// </summary>
        public async Task<IHttpActionResult> Get(long id)
        {

            Facture fac = DB.GetFacture(id);
            if (fac == null)
            {
                return NotFound();
            }

            string path = await MyUtils.GeneratePDF(fac);

            var fileStream = new System.IO.FileStream(
                path,
                System.IO.FileMode.Open);

            var result = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StreamContent(fileStream)
            };

            // The download name joins the type name and the numeric id, so type Devis with id 12
            // gives Devis_12.pdf.
            result.Content.Headers.ContentDisposition =
                new ContentDispositionHeaderValue("attachment")
                {
                    FileName = fac.Type.ToString() + "_" + id + ".pdf"
                };
            result.Content.Headers.ContentType =
                new MediaTypeHeaderValue("application/octet-stream");

            return ResponseMessage(result);
        }

        // POST: factures
        public async Task<IHttpActionResult> Post([FromBody] FactureAPIModel model)
        {
       
            // This blank Client is used when the request names no existing customer; only its
            // fields are copied onto the invoice, and it is not saved here.
            Client client = new Client();

            if (model.Products.Count == 0)
            {
                return BadRequest("Need at least 1 product");
            }

            if (String.IsNullOrWhiteSpace(model.Customer.Name))
            {
                return BadRequest("Need a customer name");
            }

            DateTime date = DateTime.UtcNow;
            // RoundtripKind keeps the kind written in the text: a trailing Z yields a UTC value
            // and no zone yields Unspecified. Any parse failure becomes a 400, and an empty date
            // keeps the current UTC time.
            if (!String.IsNullOrWhiteSpace(model.date))
            {
                try
                {
                    date = DateTime.Parse(model.date, null, System.Globalization.DateTimeStyles.RoundtripKind);
                }catch (Exception) {
                    return BadRequest("Needs a date in ISO8601 format. Or leave empty for current date/time.");
                }
            }

            //Check if existing client in database
            if(!String.IsNullOrEmpty(model.Customer.id))
            {
                // A stored client found by this reference becomes the base, and the request's
                // non-blank fields below override its values for this invoice only, since the
                // client is not saved.
                client = DB.GetClientByRef(model.Customer.id);
                if (client == null)
                {
                    return BadRequest("Specified Client Reference does not exist");
                }

            }

            //Fill out customer information
            if (!String.IsNullOrWhiteSpace(model.Customer.Address))
            {
                client.Address = model.Customer.Address;
            }
            if (!String.IsNullOrWhiteSpace(model.Customer.Country))
            {
                client.AddressCountry = model.Customer.Country;
            }
            if (!String.IsNullOrWhiteSpace(model.Customer.Name))
            {
                client.Name = model.Customer.Name;
            }
            if (!String.IsNullOrWhiteSpace(model.Customer.VAT))
            {
                client.Tva = new TVA(model.Customer.VAT);
            }

            //Check if client has all required informations
            if (String.IsNullOrWhiteSpace(client.Name))
            {
                return BadRequest("Customer must have a name");
            }


            //Create new facture
            Facture f = new Facture();
            f.Address = client.Address;
            f.AddressCountry = client.AddressCountry;
            // Without a currency code the Facture keeps the currency it already had; otherwise
            // NMoneys resolves the code, for example EUR.
            f.Currency = String.IsNullOrWhiteSpace(model.currency) ? f.Currency : Currency.Get(model.currency);
            // The integer follows TypeFacture's declaration order, so 0 gives Facture and 3 gives
            // Devis.
            f.Type = (TypeFacture)model.Type;
            f.Date = date;
            f.Name = client.Name;
            // A customer without a reference yet is stored on the invoice with an empty string
            // rather than null.
            f.RefClient = client.refClient ?? String.Empty;
            f.NumTva = client.Tva;
            f.Payed = model.Payed;
            f.Produits = new List<Produit>(model.Products.Count);

            //Fill out products
            foreach(ProductAPIModel product in model.Products)
            {
                // Each request line becomes one Produit, kept in request order: PPU becomes Price
                // and VAT becomes TauxTVA, both copied as decimals unchanged.
                Produit produit = new Produit();

                produit.Name = product.Name;
                produit.Price = product.PPU;
                produit.Qty = product.Quantity;
                produit.TauxTVA = product.VAT;

                f.Produits.Add(produit);
            }

            String reference = model.id;
            // A blank id takes the next reference from DB for this invoice type; a supplied id
            // that already exists is refused with a 400 before anything is saved.
            if (String.IsNullOrWhiteSpace(model.id))
            {
                reference = DB.GetNextFactureRef(f.Type);
            }else
            {
                if(DB.GetFactureByRef(model.id) != null)
                {
                    return BadRequest("Reference must be unique");
                }
            }

            f.RefFacture = reference;
            DB.saveFacture(f);


            return Ok(reference);
        }

        // PUT: factures/5
        public void Put(int id, [FromBody]string value)
        {
        }

        // DELETE: factures/5
        public void Delete(int id)
        {
            // Looks the invoice up by numeric id and passes the result to DB.DeleteFacture; as a
            // void action it answers 204 No Content either way.
            DB.DeleteFacture(DB.GetFacture(id));
        }
    }


    /// <summary>
    /// Body of an invoice POST. Customer reuses the client model, so its id selects a stored
    /// client, and Type is the integer form of TypeFacture.
    /// </summary>
    public class FactureAPIModel
    {
        public string id { get; set; }
        public String currency { get; set; }

        public IList<ProductAPIModel> Products { get; set; }

        public ClientAPIModel Customer { get; set; }
        public String date { get; set; }
        public bool Payed { get; set; }
        public int Type { get; set; }
}

    /// <summary>
    /// One invoice line as sent by the caller; VAT is the rate copied into Produit.TauxTVA.
    /// </summary>
    public class ProductAPIModel
    {
        public String Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal PPU { get; set; }
        public decimal VAT { get; set; }
    }


    public class Startup
    {
        public void Configuration(Owin.IAppBuilder appBuilder)
        {
            // Configure Web API for self-host.
            HttpConfiguration config = new HttpConfiguration();
            // With id optional, both api/FactureAPI and api/FactureAPI/7 reach
            // FactureAPIController, whose route name is the class name without the Controller
            // suffix.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            appBuilder.UseWebApi(config);
        }
    }
}
