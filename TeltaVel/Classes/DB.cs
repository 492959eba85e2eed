/*
 * Maps the invoicing data between SQLite tables (Factures, Produits, clients, Settings) and
 * objects, through one lazily created SQLiteDatabase that every method gets from GetDB. Reads turn
 * each DataRow into a Facture, Produit or Client through the FromDTC helpers, and loading an
 * invoice also loads its lines by idFacture. Writes build column-to-string dictionaries with
 * invariant-culture formatting, so the read side can parse the values back. saveFacture writes an
 * invoice and its lines in one transaction. The next-reference methods scan stored references and
 * increment the last run of digits, and SaveSettings replaces the Name/Value settings rows as a
 * whole.
 */
using NMoneys;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace TeltaVel.Classes
{
    class DB
    {
        /// <summary>
        /// One connection wrapper is shared by every method. It is created on the first GetDB call
        /// and never replaced in this class.
        /// </summary>
        static SQLiteDatabase _db;
        internal static string DBFolder { get; set; }

        /// <summary>
        /// Creates the shared instance on first use, so no method has to open the database
        /// beforehand.
        /// </summary>
        protected static SQLiteDatabase GetDB()
        {
            if (_db == null)
            {
                _db = new SQLiteDatabase();
            }
            return _db;
        }

        /// <summary>
        /// Scans the settings loaded by GetSettings for the Version row. It returns -1 when there
        /// is no such row, and int.Parse throws if the stored value is not an integer. Load errors
        /// arrive already wrapped by GetSettings.
        /// </summary>
        internal static int GetDbVersion()
        {
            foreach (KeyValuePair<string, string> setting in GetSettings())
            {
                if (setting.Key.Equals("Version"))
                {
                    return int.Parse(setting.Value);
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the newest stored reference in the same numbering series and increments its last
        /// digit run. Rows are read newest id first. The first row of the series whose reference
        /// holds any digits wins, so references without digits are skipped.
        /// </summary>
        internal static string GetNextFactureRef(TypeFacture type)
        {
            string q = "0";

            SQLiteDatabase db = GetDB();
            string sql = "SELECT NumFacture,Type FROM Factures ORDER BY id DESC";
            DataTable dataTable = db.GetDataTable(sql);
            foreach (DataRow aRow in dataTable.Rows)
            {
                var t = (TypeFacture)Convert.ToInt16(aRow.Field<Object>("Type"));
                // Facture, NoteDeCredit and Honoraires share one numbering. Asking for any of them
                // accepts rows of all three, while any other type only accepts rows of its own
                // type.
                switch (type)
                {
                    case TypeFacture.Facture:
                    case TypeFacture.NoteDeCredit:
                    case TypeFacture.Honoraires:
                        switch (t)
                        {
                            case TypeFacture.Facture:
                            case TypeFacture.NoteDeCredit:
                            case TypeFacture.Honoraires:
                                break;
                            default: continue;
                        }
                        break;
                    default:
                        if (type != t)
                        {
                            continue;
                        }
                        break;
                }

                var reference = aRow.Field<string>("NumFacture");
                MatchCollection matches = Regex.Matches(reference, @"([0-9]+)");

                if (matches.Count != 0)
                {

                    int lastRefNumber = int.Parse(matches[matches.Count - 1].Value);
                    q = reference;
                    break;
                }
            }
            // The pattern matches the last digit run, with only non-digits allowed after it. For
            // example, "F2021-041" gives 41+1 and becomes "F2021-42", so leading zeros are not
            // kept. With no usable row, q stays "0" and the result is "1".
            return System.Text.RegularExpressions.Regex.Replace(q, @"\d+(?=\D*$)",
                                             m => (Convert.ToInt32(m.Value) + 1).ToString());
        }

        /// <summary>
        /// Client references are not taken in id order. The reference whose last digit run is
        /// largest wins, so "C9" and "C12" give "C13". On a tie the first row read is kept, because
        /// the comparison is strict.
        /// </summary>
        internal static string GetNextClientRef()
        {
            int max = 0;
            string q = "0";
            SQLiteDatabase db = GetDB();
            string sql = "SELECT refClient FROM clients ";
            DataTable dataTable = db.GetDataTable(sql);
            foreach (DataRow aRow in dataTable.Rows)
            {
                var reference = aRow.Field<string>("refClient");
                MatchCollection matches = Regex.Matches(reference, @"([0-9]+)");
                if (matches.Count != 0)
                {
                    int lastRefNumber = int.Parse(matches[matches.Count - 1].Value);
                    if (lastRefNumber > max)
                    {
                        max = lastRefNumber;
                        q = reference;
                    }
                }
            }
            return System.Text.RegularExpressions.Regex.Replace(q, @"\d+(?=\D*$)",
                                             m => (Convert.ToInt32(m.Value) + 1).ToString());
        }

        internal static IList<Produit> SearchProduits(string q)
        {
            List<Produit> l = new List<Produit>();
            SQLiteDatabase db = GetDB();
            var parameters = new Dictionary<string, string>();
            // Wraps the term in % so LIKE matches it anywhere in Libelle. The term is bound as a
            // parameter rather than spliced into the SQL.
            parameters.Add("@q", string.Format("%{0}%", q));
            DataTable dataTable = db.GetDataTable("SELECT * FROM Produits WHERE Libelle LIKE @q ORDER BY id DESC", parameters);
            foreach (DataRow aRow in dataTable.Rows)
            {
                Produit p = ProduitFromDTC(aRow);
                l.Add(p);
            }
            // Every matching row is mapped first, and then only the ten with the highest id are
            // returned.
            return l.Take(10).ToList();
        }

        internal static void BackupDatabase(string destination)
        {
            GetDB().BackupDatabase(destination);
        }

        /// <summary>
        /// Matches NumFacture exactly and returns every invoice with that reference, or an empty
        /// list when none match.
        /// </summary>
        internal static IList<Facture> SearchFacturesByRef(string q)
        {
            List<Facture> l = new List<Facture>();
            SQLiteDatabase db = GetDB();
            var parameters = new Dictionary<string, string>();
            parameters.Add("@q", q);
            DataTable dataTable = db.GetDataTable("SELECT * FROM Factures WHERE NumFacture = @q", parameters);
            foreach (DataRow aRow in dataTable.Rows)
            {
                Facture fact = FactureFromDTC(aRow);
                l.Add(fact);
            }
            return l;
        }

        /// <summary>
        /// Finds the lines of one invoice through their idFacture column. Because the id is a long,
        /// concatenating it puts a plain number into the SQL.
        /// </summary>
        internal static List<Produit> GetProduits(long idFacture)
        {
            List<Produit> l = new List<Produit>();
            SQLiteDatabase db = GetDB();
            DataTable dataTable = db.GetDataTable("SELECT * FROM Produits WHERE idFacture = " + idFacture);
            foreach (DataRow aRow in dataTable.Rows)
            {
                Produit p = ProduitFromDTC(aRow);
                l.Add(p);
            }
            return l;

        }

        /// <summary>
        /// Returns the first row with this id, or null when none matches.
        /// </summary>
        internal static Client GetClient(long id)
        {
            SQLiteDatabase db = GetDB();
            DataTable dataTable = db.GetDataTable("SELECT * FROM clients WHERE id = " + id);
            foreach (DataRow aRow in dataTable.Rows)
            {
                return ClientFromDTC(aRow);
            }
            return null;
        }

        /// <summary>
        /// The result is keyed by client id, and Dictionary.Add throws if two mapped clients carry
        /// the same Id.
        /// </summary>
        internal static Dictionary<long, Client> GetClients()
        {
            var r = new Dictionary<long, Client>();
            SQLiteDatabase db = GetDB();
            DataTable dataTable = db.GetDataTable("SELECT * FROM clients");
            foreach (DataRow aRow in dataTable.Rows)
            {
                Client c = ClientFromDTC(aRow);
                r.Add(c.Id, c);
            }
            return r;
        }
        /// <summary>
        /// Reads the single COUNT(*) cell. The fallback 0 is only reached if no row comes back.
        /// </summary>
        internal static int GetClientsCount()
        {
            SQLiteDatabase db = GetDB();
            DataTable dataTable = db.GetDataTable("SELECT COUNT(*) FROM clients");
            foreach (DataRow aRow in dataTable.Rows)
            {
                return Convert.ToInt16(aRow.Field<Object>(0));
            }
            return 0;
        }

        /// <summary>
        /// Any conversion failure is caught and ignored. Properties set before the failing column
        /// keep their values and the rest stay at the Produit defaults, so a partly filled object
        /// is returned instead of an exception.
        /// </summary>
        private static Produit ProduitFromDTC(DataRow dtc)
        {
            var prod = new Produit();
            try
            {
                prod.Name = dtc.Field<string>("Libelle");
                prod.Qty = Convert.ToDecimal(dtc.Field<Object>("Qty"));
                prod.Price = Convert.ToDecimal(dtc.Field<Object>("Prix"));
                prod.TauxTVA = Convert.ToDecimal(dtc.Field<Object>("TauxTVA"));
                prod.Id = Convert.ToInt64(dtc.Field<Object>("id"));
                prod.Discount = Convert.ToInt32(dtc.Field<Object>("Discount"));
            }
            catch (Exception)
            {
            }

            return prod;
        }

        /// <summary>
        /// Uses the same tolerant mapping as ProduitFromDTC. A failing column stops the filling,
        /// and the partly filled Client is still returned.
        /// </summary>
        private static Client ClientFromDTC(DataRow dtc)
        {
            var c = new Client();
            try
            {
                c.Id = Convert.ToInt64(dtc.Field<Object>("id"));
                c.Name = dtc.Field<string>("Nom");
                c.AddressCountry = dtc.Field<string>("Pays");
                c.Address = dtc.Field<string>("Adresse");
                c.Tva = new TVA(dtc.Field<string>("NumTVA"));
                c.Tel = dtc.Field<string>("Tel");
                c.refClient = dtc.Field<string>("RefClient");
                c.TauxTVA = Convert.ToDecimal(dtc.Field<Object>("TauxTVA"));
                c.Currency = Currency.Get(dtc.Field<string>("Currency"));
                c.Email = dtc.Field<string>("Email");
            }
            catch (Exception)
            {

            }
            return c;
        }
        /// <summary>
        /// Returns the first invoice with this exact reference, bound as a parameter, or null.
        /// </summary>
        internal static Facture GetFactureByRef(String reference)
        {
            SQLiteDatabase db = GetDB();
            var parameters = new Dictionary<string, string>();
            parameters.Add("@ref", reference);
            DataTable dataTable = db.GetDataTable("SELECT * FROM Factures WHERE NumFacture = @ref", parameters);
            foreach (DataRow aRow in dataTable.Rows)
            {
                return FactureFromDTC(aRow);
            }
            return null;
        }

        internal static Facture GetFacture(long id)
        {
            SQLiteDatabase db = GetDB();
            DataTable dataTable = db.GetDataTable("SELECT * FROM Factures WHERE id = " + id);
            foreach (DataRow aRow in dataTable.Rows)
            {
                return FactureFromDTC(aRow);
            }
            return null;
        }

        /// <summary>
        /// Unlike the other mappers, this one has no try/catch, so a bad Paye, Type or Date value
        /// throws to the caller. Each call also runs its own query for the invoice's lines, so
        /// mapping N invoices costs N extra queries.
        /// </summary>
        static Facture FactureFromDTC(DataRow dtc)
        {
            var f = new Facture();
            f.Id = Convert.ToInt64(dtc.Field<Object>("id"));
            f.RefFacture = dtc.Field<string>("NumFacture");
            string paye = dtc.Field<string>("Paye");
            // Paye holds the bool.ToString output written by GetDictionary, "True" or "False",
            // which bool.Parse reads back.
            f.Payed = bool.Parse(paye);
            f.Name = dtc.Field<string>("Nom");
            f.AddressCountry = dtc.Field<string>("Pays");
            f.Address = dtc.Field<string>("Adresse");
            f.NumTva = new TVA(dtc.Field<string>("NumTVA"));
            f.TauxTVA = Convert.ToDecimal(dtc.Field<Object>("TauxTVA"));
            f.Type = (TypeFacture)Convert.ToInt16(dtc.Field<Object>("Type"));
            f.RefClient = dtc.Field<string>("RefClient");
            f.Currency = Currency.Get(dtc.Field<string>("Currency"));

            // Three date layouts are accepted: dd-MM-yyyy, dd/MM/yyyy and compact yyyyMMdd. For
            // example, "05-03-2021" becomes "05/03/2021", which is 5 March 2021, while "20210305"
            // is cut into 2021, 03 and 05.
            string str = dtc.Field<string>("Date");
            if (str.Contains("-"))
            {
                str = str.Replace("-", "/");
            }
            if (str.Contains("/"))
            {
                f.Date = DateTime.ParseExact(str, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            else
            {
                int annee = Convert.ToInt16(str.Substring(0, 4));
                int mois = Convert.ToInt16(str.Substring(4, 2));
                int jour = Convert.ToInt16(str.Substring(6, 2));
                f.Date = new DateTime(annee, mois, jour);
            }
            f.Produits = GetProduits(f.Id);
            return f;

        }

        /// <summary>
        /// Builds the Factures column values for insert or update. Dates use dd/MM/yyyy and numbers
        /// use the invariant culture, matching what FactureFromDTC parses back. RefFacture, Name,
        /// NumTva and Currency are used directly, so they must be set. Address, Pays and RefClient
        /// may be null and are then passed on as null.
        /// </summary>
        static Dictionary<string, string> GetDictionary(Facture c)
        {
            var l = new Dictionary<string, string>
            {
                {"NumFacture", c.RefFacture.Trim()},
                {"Date", c.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)},
                {"TauxTVA", c.TauxTVA.ToString(CultureInfo.InvariantCulture)},
                {"Paye", c.Payed.ToString(CultureInfo.InvariantCulture)},
                {"Currency", c.Currency.AlphabeticCode},
                {"Nom", c.Name.Trim()},
                {"Adresse", c.Address?.Trim() },
                {"Pays", c.AddressCountry?.Trim()},
                {"RefClient", c.RefClient?.Trim()},
                {"NumTVA", c.NumTva.ToString().Trim()},
                {"Type", ((int) c.Type).ToString(CultureInfo.InvariantCulture)}
            };

            return l;
        }


        /// <summary>
        /// The invoice row and all its lines are written in one transaction on the shared
        /// connection, so they commit or roll back together. After a rollback the invoice and its
        /// lines get back the ids they had, and the exception goes on to the caller.
        /// </summary>
        internal static void saveFacture(Facture c)
        {
            SQLiteDatabase db = GetDB();
            // Ids are captured before writing because Insert assigns new ids to the invoice and to
            // new lines. The catch block puts them back, so a later save inserts those rows again
            // instead of updating ids that were rolled back.
            long oldId = c.Id;
            List<long> oldIds = c.Produits.Select(p => p.Id).ToList();
            try
            {
                Dictionary<string, string> values = GetDictionary(c);
                db.TransactionStart();
                // A positive id means the row already exists. Zero or less means the invoice has
                // never been stored.
                if (c.Id > 0)
                {
                    db.Update("Factures", values, "id = " + c.Id);
                }
                else
                {
                    long id = db.Insert("Factures", values);
                    c.Id = id;
                }
                // Lines are saved after the invoice row, because a new invoice only has the id
                // they reference once Insert has returned.
                foreach (Produit p in c.Produits)
                {
                    SaveProduit(p, c.Id);
                }
                db.TransactionCommit();
            }
            catch (Exception)
            {
                db.TransactionRollback();
                c.Id = oldId;
                // Restores ids by position, so it relies on Produits holding the same lines in the
                // same order as when oldIds was taken.
                for (int i = 0; i < oldIds.Count; i++)
                {
                    c.Produits[i].Id = oldIds[i];
                }
                throw;
            }
        }

        /// <summary>
        /// Writes one invoice line linked to factureID. A new line gets the id returned by Insert,
        /// and a new line already marked Deleted is never written.
        /// </summary>
        static void SaveProduit(Produit p, long factureID)
        {
            SQLiteDatabase db = GetDB();
            var l = new Dictionary<string, string>();

            l.Add("Libelle", p.Name);
            l.Add("Qty", p.Qty.ToString(CultureInfo.InvariantCulture));
            l.Add("Prix", p.Price.ToString(CultureInfo.InvariantCulture));
            l.Add("idFacture", factureID.ToString(CultureInfo.InvariantCulture));
            l.Add("TauxTVA", p.TauxTVA.ToString(CultureInfo.InvariantCulture));
            l.Add("Discount", p.Discount.ToString(CultureInfo.InvariantCulture));

            if (p.Id > 0)
            {
                // A stored line that is marked Deleted is removed from Produits.
                if (p.Deleted)
                {
                    db.Delete("Produits", "id = " + p.Id);
                }
                db.Update("Produits", l, "id = " + p.Id);
            }
            else
            {
                if (!p.Deleted)
                {
                    p.Id = db.Insert("Produits", l);
                }
            }
        }

        /// <summary>
        /// Returns all invoices, newest id first, each with its lines loaded.
        /// </summary>
        internal static List<Facture> GetFactures()
        {
            List<Facture> l = new List<Facture>();
            SQLiteDatabase db = GetDB();
            DataTable dataTable = db.GetDataTable("SELECT * FROM Factures ORDER BY id DESC");
            foreach (DataRow aRow in dataTable.Rows)
            {
                Facture f = FactureFromDTC(aRow);
                l.Add(f);
            }
            return l;
        }

        /// <summary>
        /// Lets text columns receive an empty string instead of null.
        /// </summary>
        internal static string StringEmptyIfNull(string s)
        {
            return s ?? String.Empty;
        }

        /// <summary>
        /// Null text fields are stored as empty strings, while Tva and Currency are used directly
        /// and must be set. A new client (Id 0 or less) takes the id returned by Insert, so a
        /// second call updates the row instead of inserting it again.
        /// </summary>
        internal static void SaveClient(Client client)
        {
            SQLiteDatabase db = GetDB();
            var l = new Dictionary<string, string>();
            l.Add("Nom", StringEmptyIfNull(client.Name));
            l.Add("Adresse", StringEmptyIfNull(client.Address));
            l.Add("Pays", StringEmptyIfNull(client.AddressCountry));
            l.Add("RefClient", StringEmptyIfNull(client.refClient));
            l.Add("NumTVA", client.Tva.ToString());
            l.Add("Tel", StringEmptyIfNull(client.Tel));
            l.Add("Currency", client.Currency.AlphabeticCode);
            l.Add("TauxTVA", client.TauxTVA.ToString(CultureInfo.InvariantCulture));
            l.Add("Email", StringEmptyIfNull(client.Email));
            if (client.Id > 0)
            {
                db.Update("clients", l, "id = " + client.Id);
            }
            else
            {
                client.Id = db.Insert("clients", l);
            }
        }

        /// <summary>
        /// Turns the Settings table into a Name-to-Value dictionary. Any failure, including two
        /// rows with the same Name that ToDictionary rejects, is rethrown as a plain Exception with
        /// a prefixed message, so the original exception type is lost.
        /// </summary>
        internal static Dictionary<String, String> GetSettings()
        {
            Dictionary<string, string> dic;
            SQLiteDatabase db = GetDB();
            string sql = "SELECT * FROM Settings";
            try
            {
                dic = db.GetDataTable(sql).Rows.Cast<DataRow>().ToDictionary((dtc) => dtc.Field<string>("Name"), (dtc) => dtc.Field<string>("Value"));
            }
            catch (Exception ee)
            {
                throw new Exception("Error loading database : " + ee.Message);
            }

            return dic;
        }

        /// <summary>
        /// Writes the whole settings object as Name/Value rows. Booleans and numbers use the
        /// invariant culture and dates use the round-trip "o" format, so they parse back the same
        /// under any machine locale. The Version row written here is the one GetDbVersion reads.
        /// </summary>
        internal static void SaveSettings(MySettings mySettings)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                {"Version", mySettings.DBVersion.ToString(CultureInfo.InvariantCulture)},
                {"SaveFolder", mySettings.DefaultSaveFolder},
                {"TauxTVA", mySettings.TauxTVA.ToString(CultureInfo.InvariantCulture)},
                {"UseAutoComplete", mySettings.UseAutoComplete.ToString(CultureInfo.InvariantCulture)},
                {"MailPassword", mySettings.MailPassword},
                {"MailServer", mySettings.MailServer},
                {"MailUsername", mySettings.MailUsername},
                {"MailUseExternalApp", mySettings.MailUseExternalApp.ToString(CultureInfo.InvariantCulture)},
                {"MailServerPort", mySettings.MailServerPort.ToString(CultureInfo.InvariantCulture)},
                {"MailServerSsl", mySettings.MailServerSsl.ToString(CultureInfo.InvariantCulture)},
                {"MailFrom", mySettings.MailFrom},
                {"MailSubject", mySettings.MailSubject},
                {"MailMessage", mySettings.MailMessage},
                {"Language", mySettings.Language},
                {"BackupLastFolder", mySettings.BackupLastFolder},
                {"BackupLastDate", mySettings.BackupLastDate.ToString("o")},
                { "useAPI", mySettings.UseAPI.ToString(CultureInfo.InvariantCulture) },
                { "APIPort", mySettings.APIPort.ToString(CultureInfo.InvariantCulture)},
                { "MailOAuth2AccessToken", mySettings.MailOAuth2AccessToken},
                { "MailOAuth2RefreshToken", mySettings.MailOAuth2RefreshToken},
                { "MailOAuth2RefreshTokenExpiry", mySettings.MailOAuth2RefreshTokenExpiry.ToString("o")},
                { "MailOAuth2System", ((int)mySettings.MailOAuth2System).ToString()},
                { "MailCarbonCopy", mySettings.MailCarbonCopy},
                { "MailCarbonCopyEnable" , mySettings.MailCarbonCopyEnable.ToString()},
            };

            // Company keys are only written when a company is set. The logo is stored as Base64
            // text and left out entirely when there is no image.
            if (mySettings.MyCompany != null)
            {
                dic.Add("MyCompanyName", mySettings.MyCompany.Name);
                dic.Add("MyCompanyTVA", mySettings.MyCompany.TVA);
                dic.Add("MyCompanyAddress", mySettings.MyCompany.Address);
                dic.Add("MyCompanyTelephone", mySettings.MyCompany.Telephone);
                dic.Add("MyCompanyFax", mySettings.MyCompany.Fax);
                dic.Add("MyCompanyEmail", mySettings.MyCompany.Email);
                dic.Add("MyCompanyWebsite", mySettings.MyCompany.Website);
                dic.Add("MyCompanyIBAN", mySettings.MyCompany.IBAN);
                dic.Add("MyCompanyBIC", mySettings.MyCompany.BIC);
                if (mySettings.MyCompany.Image != null)
                {
                    dic.Add("MyCompanyImage", Convert.ToBase64String(mySettings.MyCompany.Image));
                }
            }
            dic.Add("MyTemplateJSON", mySettings.MyTemplateJSON);


            // Currencies are joined with ';'. When the list is empty, the key is not written at
            // all.
            if (mySettings.CurrenciesToShow.Count > 0)
            {
                dic.Add("Currencies", String.Join(";", mySettings.CurrenciesToShow));
            }

            SQLiteDatabase db = GetDB();
            // The table is emptied first and each pair is inserted as a new row, so any setting
            // missing from this dictionary is dropped.
            db.ClearTable("Settings");
            foreach (KeyValuePair<string, string> pair in dic)
            {
                var setting = new Dictionary<string, string>
                {
                    {"Name", pair.Key},
                    {"Value", pair.Value}
                };
                db.Insert("Settings", setting);
            }
        }



        internal static void DeleteFacture(Facture facture)
        {
            SQLiteDatabase db = GetDB();
            db.Delete("Factures", "id =" + facture.Id);
        }

        /// <summary>
        /// Returns the first client with this RefClient, bound as a parameter, or null when none
        /// matches.
        /// </summary>
        internal static Client GetClientByRef(string refClient)
        {
            SQLiteDatabase db = GetDB();

            var parameters = new Dictionary<string, string>();
            parameters.Add("@ref", refClient);
            DataTable dataTable = db.GetDataTable("SELECT * FROM clients WHERE RefClient = @ref", parameters);
            foreach (DataRow aRow in dataTable.Rows)
            {
                return ClientFromDTC(aRow);
            }
            return null;
        }
        /// <summary>
        /// Looks a client up by exact Nom. When several clients share a name, only the first row
        /// returned is used.
        /// </summary>
        public static Client GetClientByName(String cName)
        {
            SQLiteDatabase db = GetDB();

            var parameters = new Dictionary<string, string>();
            parameters.Add("@ref", cName);
            DataTable dataTable = db.GetDataTable("SELECT * FROM clients WHERE Nom = @ref", parameters);
            foreach (DataRow aRow in dataTable.Rows)
            {
                return ClientFromDTC(aRow);
            }
            return null;
        }

        /// <summary>
        /// Runs the given SQL on the shared connection and returns whatever ExecuteNonQuery
        /// reports.
        /// </summary>
        internal static int exec(string sql)
        {
            SQLiteDatabase db = GetDB();
            return db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Keeps the Version row so that GetDbVersion still works after the reset.
        /// </summary>
        internal static void resetSettings()
        {
            SQLiteDatabase db = GetDB();
            db.ExecuteNonQuery("DELETE FROM Settings WHERE Name != 'Version' ;");
        }

        internal static void resetProduits()
        {
            SQLiteDatabase db = GetDB();
            db.ExecuteNonQuery("DELETE FROM Produits ; ");
        }

        internal static void resetFactures()
        {
            SQLiteDatabase db = GetDB();
            db.ExecuteNonQuery("DELETE FROM Factures ; ");
        }

        /// <summary>
        /// After the clients are removed, every invoice's idClient is cleared so none points at a
        /// removed client. The name and address copied into each invoice row stay in place.
        /// </summary>
        internal static void resetCustomers()
        {
            SQLiteDatabase db = GetDB();
            db.ExecuteNonQuery("DELETE FROM clients ; ");
            db.ExecuteNonQuery("UPDATE Factures set idClient = null ");
        }
    }
}
