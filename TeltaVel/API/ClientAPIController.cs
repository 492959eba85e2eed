/*
 * Serves client records over Web API, with the static DB class doing every load and save. Get
 * copies a stored client into a ClientAPIModel, Post builds and saves a new Client from one, and
 * Put patches an existing client. The model's id carries the client's refClient in both
 * directions.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using TeltaVel.Classes;

namespace TeltaVel.API
{
    [RoutePrefix("clients")]
    public class ClientAPIController : ApiController
    {
        /// <summary>
        /// Answers 404 when no client matches the reference; otherwise it answers 200 with the
        /// mapped model.
        /// </summary>
        public IHttpActionResult Get(String id)
        {
            Client cli = DB.GetClientByRef(id);
            if(cli == null)
            {
                return NotFound();
            }

            ClientAPIModel model = new ClientAPIModel();
            model.Address = cli.Address;
            model.Country = cli.AddressCountry;
            model.Name = cli.Name;
            model.VAT = cli.Tva.NumTVA;
            model.id = cli.refClient;

            return Ok(model);
        }


        public IHttpActionResult Post([FromBody] ClientAPIModel model)
        {
            Client cli = new Client();
            cli.Address = model.Address;
            cli.AddressCountry = model.Country;
            cli.Name = model.Name;
            cli.Tva = new TVA(model.VAT);
            // A blank or whitespace id takes the next reference from DB; any other id is used
            // exactly as sent, and the chosen reference is returned.
            cli.refClient = String.IsNullOrWhiteSpace(model.id)?DB.GetNextClientRef():model.id;

            DB.SaveClient(cli);

            return Ok(cli.refClient);
        }

        public IHttpActionResult Put([FromBody] ClientAPIModel value)
        {
            Client cli = DB.GetClientByRef(value.id);
            if(cli == null)
            {
                return NotFound();
            }

            // Only non-blank fields overwrite stored values, so a Put cannot clear a field: an
            // empty or whitespace string leaves it unchanged.
            if (!String.IsNullOrWhiteSpace(value.Address))
            {
                cli.Address = value.Address;
            }
            if (!String.IsNullOrWhiteSpace(value.Country))
            {
                cli.AddressCountry = value.Country;
            }
            if (!String.IsNullOrWhiteSpace(value.Name))
            {
                cli.Name = value.Name;
            }
            if (!String.IsNullOrWhiteSpace(value.VAT))
            {
                cli.Tva = new TVA(value.VAT);
            }

            DB.SaveClient(cli);

            return Ok();
        }
    }

    public class ClientAPIModel
    {
        public string id { get; set; }
        public String Name { get; set; }
        public String Address { get; set; }
        public String Country { get; set; }
        public String VAT { get; set; }
    }
}
