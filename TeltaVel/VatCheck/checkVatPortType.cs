namespace TeltaVel.VatCheck
{


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:ec.europa.eu:taxud:vies:services:checkVat", ConfigurationName="VatCheck.checkVatPortType")]
    public interface checkVatPortType
    {

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        checkVatResponse checkVat(global::TeltaVel.VatCheck.checkVatRequest request);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegincheckVat(global::TeltaVel.VatCheck.checkVatRequest request, System.AsyncCallback callback, object asyncState);

        /// <remarks/>
        checkVatResponse EndcheckVat(System.IAsyncResult result);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        checkVatApproxResponse checkVatApprox(global::TeltaVel.VatCheck.checkVatApproxRequest request);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="", ReplyAction="*")]
        System.IAsyncResult BegincheckVatApprox(global::TeltaVel.VatCheck.checkVatApproxRequest request, System.AsyncCallback callback, object asyncState);

        /// <remarks/>
        checkVatApproxResponse EndcheckVatApprox(System.IAsyncResult result);
    }
}
