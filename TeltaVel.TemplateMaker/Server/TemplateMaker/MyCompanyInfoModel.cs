/*
 * Company details used to fill a layout's named placeholders; Image holds the raw logo bytes,
 * which are base64-encoded when inserted.
 */
namespace TeltaVel.Server.TemplateMaker
{
    public class MyCompanyInfoModel
    {
        public string Name { get; set; }

        public string TVA { get; set; }

        public string Address { get; set; }
        
        public string Telephone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Website { get; set; }

        public string IBAN { get; set; }

        public string BIC { get; set; }


        public byte[] Image { get; set; }
    }
}
