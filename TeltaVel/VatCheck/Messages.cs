/*
 * SOAP message contracts for the two VIES operations: a request and a reply for the plain check,
 * another pair for the approximate check, and matchCode for comparing each trader detail. Every
 * body member sits in the one namespace held by Ns. Each Order gives the element's position inside
 * its wrapper element.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace TeltaVel.VatCheck
{
    // The message types of the VIES checkVat service that Reference.cs and checkVatPortType.cs use.

    [DataContract(Namespace = Ns.Types)]
    public enum matchCode
    {
        /// <summary>
        /// The EnumMember values carry the codes as the text "1" and "2" rather than as the member
        /// names.
        /// </summary>
        [EnumMember(Value = "1")] VALID = 1,
        [EnumMember(Value = "2")] INVALID = 2,
    }

    static class Ns
    {
        /// <summary>
        /// The wrapper and body elements of every contract below use this namespace, so changing it
        /// renames all elements sent and expected.
        /// </summary>
        internal const string Types = "urn:ec.europa.eu:taxud:vies:services:checkVat:types";
    }

    /// <summary>
    /// Being wrapped, the two members travel inside a single checkVat element instead of directly
    /// in the body.
    /// </summary>
    [MessageContract(WrapperName = "checkVat", WrapperNamespace = Ns.Types, IsWrapped = true)]
    public class checkVatRequest
    {
        [MessageBodyMember(Namespace = Ns.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 1)] public string vatNumber;
    }

    [MessageContract(WrapperName = "checkVatResponse", WrapperNamespace = Ns.Types, IsWrapped = true)]
    public class checkVatResponse
    {
        [MessageBodyMember(Namespace = Ns.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 1)] public string vatNumber;
        [MessageBodyMember(Namespace = Ns.Types, Order = 2)] public string requestDate;
        /// <summary>
        /// ClientWindowVM.CheckVat takes a blank or "---" name or address as unknown, so a valid
        /// reply does not promise usable text in either.
        /// </summary>
        [MessageBodyMember(Namespace = Ns.Types, Order = 3)] public bool valid;
        [MessageBodyMember(Namespace = Ns.Types, Order = 4)] public string name;
        [MessageBodyMember(Namespace = Ns.Types, Order = 5)] public string address;
    }

    /// <summary>
    /// Alongside the number, this request sends the trader's details to compare and the requester's
    /// own country code and VAT number.
    /// </summary>
    [MessageContract(WrapperName = "checkVatApprox", WrapperNamespace = Ns.Types, IsWrapped = true)]
    public class checkVatApproxRequest
    {
        [MessageBodyMember(Namespace = Ns.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 1)] public string vatNumber;
        [MessageBodyMember(Namespace = Ns.Types, Order = 2)] public string traderName;
        [MessageBodyMember(Namespace = Ns.Types, Order = 3)] public string traderCompanyType;
        [MessageBodyMember(Namespace = Ns.Types, Order = 4)] public string traderStreet;
        [MessageBodyMember(Namespace = Ns.Types, Order = 5)] public string traderPostcode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 6)] public string traderCity;
        [MessageBodyMember(Namespace = Ns.Types, Order = 7)] public string requesterCountryCode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 8)] public string requesterVatNumber;
    }

    [MessageContract(WrapperName = "checkVatApproxResponse", WrapperNamespace = Ns.Types, IsWrapped = true)]
    public class checkVatApproxResponse
    {
        [MessageBodyMember(Namespace = Ns.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 1)] public string vatNumber;
        [MessageBodyMember(Namespace = Ns.Types, Order = 2)] public string requestDate;
        [MessageBodyMember(Namespace = Ns.Types, Order = 3)] public bool valid;
        [MessageBodyMember(Namespace = Ns.Types, Order = 4)] public string traderName;
        [MessageBodyMember(Namespace = Ns.Types, Order = 5)] public string traderCompanyType;
        [MessageBodyMember(Namespace = Ns.Types, Order = 6)] public string traderAddress;
        [MessageBodyMember(Namespace = Ns.Types, Order = 7)] public string traderStreet;
        [MessageBodyMember(Namespace = Ns.Types, Order = 8)] public string traderPostcode;
        [MessageBodyMember(Namespace = Ns.Types, Order = 9)] public string traderCity;
        /// <summary>
        /// Each Match field reports, as VALID or INVALID, how the trader detail sent in the request
        /// compared with the registered one.
        /// </summary>
        [MessageBodyMember(Namespace = Ns.Types, Order = 10)] public matchCode traderNameMatch;
        [MessageBodyMember(Namespace = Ns.Types, Order = 11)] public matchCode traderCompanyTypeMatch;
        [MessageBodyMember(Namespace = Ns.Types, Order = 12)] public matchCode traderStreetMatch;
        [MessageBodyMember(Namespace = Ns.Types, Order = 13)] public matchCode traderPostcodeMatch;
        [MessageBodyMember(Namespace = Ns.Types, Order = 14)] public matchCode traderCityMatch;
        [MessageBodyMember(Namespace = Ns.Types, Order = 15)] public string requestIdentifier;
    }
}
