/*
 * Every setter assigns and raises PropertyChanged without comparing with the old value, so each
 * Load notifies for all ten fields and the bound control shows all of them again. Save copies the
 * same ten values into a new model and leaves the loaded one untouched.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;
using TeltaVel.Server.TemplateMaker;

namespace TeltaVel.Views
{
    /// <summary>
    /// The company details edited by CompanyInfoUserControl, logo included (the image file's
    /// bytes). Load fills the fields from a MyCompanyInfoModel, Save makes a new one from them.
    /// </summary>
    public class CompanyInfoUserControlVM : INotifyPropertyChanged
    {
        private string _name;
        private string _tva;
        private string _address;
        private string _telephone;
        private string _fax;
        private string _email;
        private string _website;
        private string _iban;
        private string _bic;
        private byte[] _image;

        public string Name { get => _name; set { _name = value; OnPropertyChanged(); } }
        /// <summary>
        /// A plain string, unlike the TVA class that Client uses for its number.
        /// </summary>
        public string TVA { get => _tva; set { _tva = value; OnPropertyChanged(); } }
        public string Address { get => _address; set { _address = value; OnPropertyChanged(); } }
        public string Telephone { get => _telephone; set { _telephone = value; OnPropertyChanged(); } }
        public string Fax { get => _fax; set { _fax = value; OnPropertyChanged(); } }
        public string Email { get => _email; set { _email = value; OnPropertyChanged(); } }
        public string Website { get => _website; set { _website = value; OnPropertyChanged(); } }
        public string IBAN { get => _iban; set { _iban = value; OnPropertyChanged(); } }
        public string BIC { get => _bic; set { _bic = value; OnPropertyChanged(); } }
        /// <summary>
        /// A byte array is a reference, so Load and Save hand on the same array and do not copy it.
        /// </summary>
        public byte[] Image { get => _image; set { _image = value; OnPropertyChanged(); } }

        /// <summary>
        /// A null company (none stored yet) leaves the fields empty.
        /// </summary>
        public void Load(MyCompanyInfoModel company)
        {
            // With a fresh model in place of null, every property is still assigned, so nothing
            // left by an earlier Load stays on screen.
            company = company ?? new MyCompanyInfoModel();
            Name = company.Name;
            TVA = company.TVA;
            Address = company.Address;
            Telephone = company.Telephone;
            Fax = company.Fax;
            Email = company.Email;
            Website = company.Website;
            IBAN = company.IBAN;
            BIC = company.BIC;
            Image = company.Image;
        }

        public MyCompanyInfoModel Save()
        {
            // Returns a new object each time, independent of the one given to Load except for the
            // shared Image array.
            return new MyCompanyInfoModel
            {
                Name = Name,
                TVA = TVA,
                Address = Address,
                Telephone = Telephone,
                Fax = Fax,
                Email = Email,
                Website = Website,
                IBAN = IBAN,
                BIC = BIC,
                Image = Image
            };
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call raises nothing while no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
