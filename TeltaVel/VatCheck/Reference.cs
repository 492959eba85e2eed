using System;

#pragma warning disable 1591

namespace TeltaVel.VatCheck {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class checkVatCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public checkVatCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string vatNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        public string requestDate {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public bool valid {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[2]));
            }
        }
        
        public string name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        public string address {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class checkVatApproxCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public checkVatApproxCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string vatNumber {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        public string requestDate {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public bool valid {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[2]));
            }
        }
        
        public string traderName {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        public string traderCompanyType {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
        
        public string traderAddress {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
        
        public string traderStreet {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[6]));
            }
        }
        
        public string traderPostcode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[7]));
            }
        }
        
        public string traderCity {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[8]));
            }
        }
        
        public matchCode traderNameMatch {
            get {
                this.RaiseExceptionIfNecessary();
                return ((matchCode)(this.results[9]));
            }
        }
        
        public matchCode traderCompanyTypeMatch {
            get {
                this.RaiseExceptionIfNecessary();
                return ((matchCode)(this.results[10]));
            }
        }
        
        public matchCode traderStreetMatch {
            get {
                this.RaiseExceptionIfNecessary();
                return ((matchCode)(this.results[11]));
            }
        }
        
        public matchCode traderPostcodeMatch {
            get {
                this.RaiseExceptionIfNecessary();
                return ((matchCode)(this.results[12]));
            }
        }
        
        public matchCode traderCityMatch {
            get {
                this.RaiseExceptionIfNecessary();
                return ((matchCode)(this.results[13]));
            }
        }
        
        public string requestIdentifier {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[14]));
            }
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[15]));
            }
        }
    }
}

namespace TeltaVel.VatCheck {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class checkVatPortTypeClient : System.ServiceModel.ClientBase<checkVatPortType>, checkVatPortType {

        private System.ServiceModel.ClientBase<checkVatPortType>.BeginOperationDelegate onBegincheckVatDelegate;
        private System.ServiceModel.ClientBase<checkVatPortType>.EndOperationDelegate onEndcheckVatDelegate;

        private System.Threading.SendOrPostCallback oncheckVatCompletedDelegate;
        private System.ServiceModel.ClientBase<checkVatPortType>.BeginOperationDelegate onBegincheckVatApproxDelegate;

        private System.ServiceModel.ClientBase<checkVatPortType>.EndOperationDelegate onEndcheckVatApproxDelegate;

        private System.Threading.SendOrPostCallback oncheckVatApproxCompletedDelegate;

        public event System.EventHandler<checkVatCompletedEventArgs> checkVatCompleted;

        public event System.EventHandler<checkVatApproxCompletedEventArgs> checkVatApproxCompleted;

        public checkVatPortTypeClient() {
        }
        
        public checkVatPortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public checkVatPortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public checkVatPortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public checkVatPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkVatResponse checkVatPortType.checkVat(checkVatRequest request) {
            return base.Channel.checkVat(request);
        }
        
        public string checkVat(ref string countryCode, ref string vatNumber, out bool valid, out string name, out string address) {
            checkVatRequest inValue = new checkVatRequest();
            inValue.countryCode = countryCode;
            inValue.vatNumber = vatNumber;
            checkVatResponse retVal = ((checkVatPortType)(this)).checkVat(inValue);
            countryCode = retVal.countryCode;
            vatNumber = retVal.vatNumber;
            valid = retVal.valid;
            name = retVal.name;
            address = retVal.address;
            return retVal.requestDate;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult checkVatPortType.BegincheckVat(checkVatRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincheckVat(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincheckVat(string countryCode, string vatNumber, System.AsyncCallback callback, object asyncState) {
            checkVatRequest inValue = new checkVatRequest();
            inValue.countryCode = countryCode;
            inValue.vatNumber = vatNumber;
            return ((checkVatPortType)(this)).BegincheckVat(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkVatResponse checkVatPortType.EndcheckVat(System.IAsyncResult result) {
            return base.Channel.EndcheckVat(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndcheckVat(System.IAsyncResult result, out string vatNumber, out string requestDate, out bool valid, out string name, out string address) {
            checkVatResponse retVal = ((checkVatPortType)(this)).EndcheckVat(result);
            vatNumber = retVal.vatNumber;
            requestDate = retVal.requestDate;
            valid = retVal.valid;
            name = retVal.name;
            address = retVal.address;
            return retVal.countryCode;
        }
        
        private System.IAsyncResult OnBegincheckVat(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string countryCode = ((string)(inValues[0]));
            string vatNumber = ((string)(inValues[1]));
            return this.BegincheckVat(countryCode, vatNumber, callback, asyncState);
        }
        
        private object[] OnEndcheckVat(System.IAsyncResult result) {
            string vatNumber;
            string requestDate;
            bool valid;
            string name;
            string address;
            string retVal = this.EndcheckVat(result, out vatNumber, out requestDate, out valid, out name, out address);
            return new object[] {
                    vatNumber,
                    requestDate,
                    valid,
                    name,
                    address,
                    retVal};
        }
        
        private void OncheckVatCompleted(object state) {
            if ((this.checkVatCompleted != null)) {
                System.ServiceModel.ClientBase<checkVatPortType>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<checkVatPortType>.InvokeAsyncCompletedEventArgs)(state));
                this.checkVatCompleted(this, new checkVatCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void checkVatAsync(string countryCode, string vatNumber) {
            this.checkVatAsync(countryCode, vatNumber, null);
        }

        public void checkVatAsync(string countryCode, string vatNumber, object userState) {
            if ((this.onBegincheckVatDelegate == null)) {
                this.onBegincheckVatDelegate = new System.ServiceModel.ClientBase<checkVatPortType>.BeginOperationDelegate(this.OnBegincheckVat);
            }
            if ((this.onEndcheckVatDelegate == null)) {
                this.onEndcheckVatDelegate = new System.ServiceModel.ClientBase<checkVatPortType>.EndOperationDelegate(this.OnEndcheckVat);
            }
            if ((this.oncheckVatCompletedDelegate == null)) {
                this.oncheckVatCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncheckVatCompleted);
            }
            base.InvokeAsync(this.onBegincheckVatDelegate, new object[] {
                        countryCode,
                        vatNumber}, this.onEndcheckVatDelegate, this.oncheckVatCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkVatApproxResponse checkVatPortType.checkVatApprox(checkVatApproxRequest request) {
            return base.Channel.checkVatApprox(request);
        }
        
        public string checkVatApprox(ref string countryCode, ref string vatNumber, ref string traderName, ref string traderCompanyType, ref string traderStreet, ref string traderPostcode, ref string traderCity, string requesterCountryCode, string requesterVatNumber, out bool valid, out string traderAddress, out matchCode traderNameMatch, out matchCode traderCompanyTypeMatch, out matchCode traderStreetMatch, out matchCode traderPostcodeMatch, out matchCode traderCityMatch, out string requestIdentifier) {
            checkVatApproxRequest inValue = new checkVatApproxRequest();
            inValue.countryCode = countryCode;
            inValue.vatNumber = vatNumber;
            inValue.traderName = traderName;
            inValue.traderCompanyType = traderCompanyType;
            inValue.traderStreet = traderStreet;
            inValue.traderPostcode = traderPostcode;
            inValue.traderCity = traderCity;
            inValue.requesterCountryCode = requesterCountryCode;
            inValue.requesterVatNumber = requesterVatNumber;
            checkVatApproxResponse retVal = ((checkVatPortType)(this)).checkVatApprox(inValue);
            countryCode = retVal.countryCode;
            vatNumber = retVal.vatNumber;
            valid = retVal.valid;
            traderName = retVal.traderName;
            traderCompanyType = retVal.traderCompanyType;
            traderAddress = retVal.traderAddress;
            traderStreet = retVal.traderStreet;
            traderPostcode = retVal.traderPostcode;
            traderCity = retVal.traderCity;
            traderNameMatch = retVal.traderNameMatch;
            traderCompanyTypeMatch = retVal.traderCompanyTypeMatch;
            traderStreetMatch = retVal.traderStreetMatch;
            traderPostcodeMatch = retVal.traderPostcodeMatch;
            traderCityMatch = retVal.traderCityMatch;
            requestIdentifier = retVal.requestIdentifier;
            return retVal.requestDate;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult checkVatPortType.BegincheckVatApprox(checkVatApproxRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincheckVatApprox(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincheckVatApprox(string countryCode, string vatNumber, string traderName, string traderCompanyType, string traderStreet, string traderPostcode, string traderCity, string requesterCountryCode, string requesterVatNumber, System.AsyncCallback callback, object asyncState) {
            checkVatApproxRequest inValue = new checkVatApproxRequest();
            inValue.countryCode = countryCode;
            inValue.vatNumber = vatNumber;
            inValue.traderName = traderName;
            inValue.traderCompanyType = traderCompanyType;
            inValue.traderStreet = traderStreet;
            inValue.traderPostcode = traderPostcode;
            inValue.traderCity = traderCity;
            inValue.requesterCountryCode = requesterCountryCode;
            inValue.requesterVatNumber = requesterVatNumber;
            return ((checkVatPortType)(this)).BegincheckVatApprox(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkVatApproxResponse checkVatPortType.EndcheckVatApprox(System.IAsyncResult result) {
            return base.Channel.EndcheckVatApprox(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndcheckVatApprox(System.IAsyncResult result, out string vatNumber, out string requestDate, out bool valid, out string traderName, out string traderCompanyType, out string traderAddress, out string traderStreet, out string traderPostcode, out string traderCity, out matchCode traderNameMatch, out matchCode traderCompanyTypeMatch, out matchCode traderStreetMatch, out matchCode traderPostcodeMatch, out matchCode traderCityMatch, out string requestIdentifier) {
            checkVatApproxResponse retVal = ((checkVatPortType)(this)).EndcheckVatApprox(result);
            vatNumber = retVal.vatNumber;
            requestDate = retVal.requestDate;
            valid = retVal.valid;
            traderName = retVal.traderName;
            traderCompanyType = retVal.traderCompanyType;
            traderAddress = retVal.traderAddress;
            traderStreet = retVal.traderStreet;
            traderPostcode = retVal.traderPostcode;
            traderCity = retVal.traderCity;
            traderNameMatch = retVal.traderNameMatch;
            traderCompanyTypeMatch = retVal.traderCompanyTypeMatch;
            traderStreetMatch = retVal.traderStreetMatch;
            traderPostcodeMatch = retVal.traderPostcodeMatch;
            traderCityMatch = retVal.traderCityMatch;
            requestIdentifier = retVal.requestIdentifier;
            return retVal.countryCode;
        }
        
        private System.IAsyncResult OnBegincheckVatApprox(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string countryCode = ((string)(inValues[0]));
            string vatNumber = ((string)(inValues[1]));
            string traderName = ((string)(inValues[2]));
            string traderCompanyType = ((string)(inValues[3]));
            string traderStreet = ((string)(inValues[4]));
            string traderPostcode = ((string)(inValues[5]));
            string traderCity = ((string)(inValues[6]));
            string requesterCountryCode = ((string)(inValues[7]));
            string requesterVatNumber = ((string)(inValues[8]));
            return this.BegincheckVatApprox(countryCode, vatNumber, traderName, traderCompanyType, traderStreet, traderPostcode, traderCity, requesterCountryCode, requesterVatNumber, callback, asyncState);
        }
        
        private object[] OnEndcheckVatApprox(System.IAsyncResult result) {
            string vatNumber;
            string requestDate;
            bool valid;
            string traderName;
            string traderCompanyType;
            string traderAddress;
            string traderStreet;
            string traderPostcode;
            string traderCity;
            matchCode traderNameMatch;
            matchCode traderCompanyTypeMatch;
            matchCode traderStreetMatch;
            matchCode traderPostcodeMatch;
            matchCode traderCityMatch;
            string requestIdentifier;
            string retVal = this.EndcheckVatApprox(result, out vatNumber, out requestDate, out valid, out traderName, out traderCompanyType, out traderAddress, out traderStreet, out traderPostcode, out traderCity, out traderNameMatch, out traderCompanyTypeMatch, out traderStreetMatch, out traderPostcodeMatch, out traderCityMatch, out requestIdentifier);
            return new object[] {
                    vatNumber,
                    requestDate,
                    valid,
                    traderName,
                    traderCompanyType,
                    traderAddress,
                    traderStreet,
                    traderPostcode,
                    traderCity,
                    traderNameMatch,
                    traderCompanyTypeMatch,
                    traderStreetMatch,
                    traderPostcodeMatch,
                    traderCityMatch,
                    requestIdentifier,
                    retVal};
        }
        
        private void OncheckVatApproxCompleted(object state) {
            if ((this.checkVatApproxCompleted != null)) {
                System.ServiceModel.ClientBase<checkVatPortType>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<checkVatPortType>.InvokeAsyncCompletedEventArgs)(state));
                this.checkVatApproxCompleted(this, new checkVatApproxCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void checkVatApproxAsync(string countryCode, string vatNumber, string traderName, string traderCompanyType, string traderStreet, string traderPostcode, string traderCity, string requesterCountryCode, string requesterVatNumber) {
            this.checkVatApproxAsync(countryCode, vatNumber, traderName, traderCompanyType, traderStreet, traderPostcode, traderCity, requesterCountryCode, requesterVatNumber, null);
        }

        public void checkVatApproxAsync(string countryCode, string vatNumber, string traderName, string traderCompanyType, string traderStreet, string traderPostcode, string traderCity, string requesterCountryCode, string requesterVatNumber, object userState) {
            if ((this.onBegincheckVatApproxDelegate == null)) {
                this.onBegincheckVatApproxDelegate = new System.ServiceModel.ClientBase<checkVatPortType>.BeginOperationDelegate(this.OnBegincheckVatApprox);
            }
            if ((this.onEndcheckVatApproxDelegate == null)) {
                this.onEndcheckVatApproxDelegate = new System.ServiceModel.ClientBase<checkVatPortType>.EndOperationDelegate(this.OnEndcheckVatApprox);
            }
            if ((this.oncheckVatApproxCompletedDelegate == null)) {
                this.oncheckVatApproxCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncheckVatApproxCompleted);
            }
            base.InvokeAsync(this.onBegincheckVatApproxDelegate, new object[] {
                        countryCode,
                        vatNumber,
                        traderName,
                        traderCompanyType,
                        traderStreet,
                        traderPostcode,
                        traderCity,
                        requesterCountryCode,
                        requesterVatNumber}, this.onEndcheckVatApproxDelegate, this.oncheckVatApproxCompletedDelegate, userState);
        }
    }
}

namespace TeltaVel.Annotations
{
    /// <summary>
    /// Indicates that the value of marked type (or its derivatives) cannot be <c>null</c>
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Interface | System.AttributeTargets.Assembly)]
    public sealed class ImplicitNotNullAttribute : System.Attribute { }
}
