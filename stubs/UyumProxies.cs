/*
 * Stand-in for the UyumSoft WCF client proxies, which are generated from the integrator's WSDL and
 * can't be had here. It holds only the members that the library calls. The stand-in program
 * (stubs/StandIn) compiles the same contracts for its services. The clients use a plain
 * BasicHttpBinding; the address comes from the UYUM_ADRES environment variable, by default the
 * stand-in on 127.0.0.1:5080.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace UyumIrsaliye
{
    /// <summary>
    /// Ubl holds the two UBL namespaces that the data types serialize their fields under, and
    /// builds each service address. Each client passes every call straight to its WCF channel. The
    /// document types keep only a few UBL fields (ID, UUID, IssueDate and the lines), and each line
    /// keeps only its ID.
    /// </summary>
    public static class Ubl
    {
        public const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        public const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";

        public static EndpointAddress Adres(string servis)
        {
            return new EndpointAddress((Environment.GetEnvironmentVariable("UYUM_ADRES") ?? "http://127.0.0.1:5080") + "/" + servis);
        }
    }

    public class Result<T>
    {
        public bool IsSucceded { get; set; }
        public string Message { get; set; }
        public T Value { get; set; }
    }

    [ServiceContract, XmlSerializerFormat]
    public interface IDespatchIntegration
    {
        [OperationContract]
        Result<DespatchIdentity[]> SendDespatch(DespatchInfo[] despatches);

        [OperationContract]
        Result<bool> IsEDespatchUser(string vergiNumarasi, string alias);
    }

    public class DespatchIntegrationClient : ClientBase<IDespatchIntegration>, IDespatchIntegration
    {
        public DespatchIntegrationClient() : base(new BasicHttpBinding(), Ubl.Adres("DespatchIntegration.svc"))
        {
        }

        public Result<DespatchIdentity[]> SendDespatch(DespatchInfo[] despatches) => Channel.SendDespatch(despatches);

        public Result<bool> IsEDespatchUser(string vergiNumarasi, string alias) => Channel.IsEDespatchUser(vergiNumarasi, alias);
    }

    public class DespatchInfo
    {
        public DespatchAdviceType DespatchAdvice { get; set; }
    }

    public class DespatchIdentity
    {
        public string Id { get; set; }
        public string Number { get; set; }
    }

    public class DespatchAdviceType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public string ID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public string UUID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc, DataType = "date")] public DateTime IssueDate { get; set; }
        [XmlElement(Namespace = Ubl.Cac)] public DespatchLineType[] DespatchLine { get; set; }
    }

    public class DespatchLineType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public string ID { get; set; }
    }
}

namespace UyumMustahsil
{
    using UyumIrsaliye;

    [ServiceContract, XmlSerializerFormat]
    public interface IBasicProducerReceiptIntegration
    {
        [OperationContract]
        Result<ReceiptIdentity[]> SendProducerReceipt(UserInformation userInfo, ProducerReceiptInfo[] receipts);

        [OperationContract]
        Result<ReceiptStatus[]> QueryProducerReceiptStatus(UserInformation userInfo, string[] documentIds);
    }

    public class BasicProducerReceiptIntegrationClient : ClientBase<IBasicProducerReceiptIntegration>, IBasicProducerReceiptIntegration
    {
        public BasicProducerReceiptIntegrationClient() : base(new BasicHttpBinding(), Ubl.Adres("BasicProducerReceiptIntegration.svc"))
        {
        }

        public Result<ReceiptIdentity[]> SendProducerReceipt(UserInformation userInfo, ProducerReceiptInfo[] receipts) => Channel.SendProducerReceipt(userInfo, receipts);

        public Result<ReceiptStatus[]> QueryProducerReceiptStatus(UserInformation userInfo, string[] documentIds) => Channel.QueryProducerReceiptStatus(userInfo, documentIds);
    }

    public class UserInformation
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ProducerReceiptInfo
    {
        public CreditNoteType Receipt { get; set; }
    }

    public class ReceiptIdentity
    {
        public string DocumentId { get; set; }
        public string ReceiptNumber { get; set; }
    }

    public class ReceiptStatus
    {
        public int StatusCode { get; set; }
    }

    public class CreditNoteType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public string ID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc)] public string UUID { get; set; }
        [XmlElement(Namespace = Ubl.Cbc, DataType = "date")] public DateTime IssueDate { get; set; }
        [XmlElement(Namespace = Ubl.Cac)] public CreditNoteLineType[] CreditNoteLine { get; set; }
    }

    public class CreditNoteLineType
    {
        [XmlElement(Namespace = Ubl.Cbc)] public string ID { get; set; }
    }
}
