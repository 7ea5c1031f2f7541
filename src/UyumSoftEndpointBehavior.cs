/*
 * Carries the UyumSoft credentials on every request. A plain BasicHttpBinding sends none, so this
 * behaviour adds a client message inspector that writes the endpoint's ClientCredentials user name
 * and password into a WS-Security UsernameToken header. The values are read when each request is
 * sent, so credentials set after the behaviour was added are the ones that go out.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace EFatura
{
    public class UyumSoftEndpointBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private ClientCredentials _credentials;

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            _credentials = (ClientCredentials)endpoint.EndpointBehaviors[typeof(ClientCredentials)];
            clientRuntime.ClientMessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request.Headers.Add(new GuvenlikBasligi(_credentials.UserName.UserName, _credentials.UserName.Password));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        private class GuvenlikBasligi : MessageHeader
        {
            private readonly string _kullaniciAdi;
            private readonly string _sifre;

            public GuvenlikBasligi(string kullaniciAdi, string sifre)
            {
                _kullaniciAdi = kullaniciAdi;
                _sifre = sifre;
            }

            public override string Name => "Security";
            public override string Namespace => Wsse;

            protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
            {
                writer.WriteStartElement("UsernameToken", Wsse);
                writer.WriteElementString("Username", Wsse, _kullaniciAdi);
                writer.WriteElementString("Password", Wsse, _sifre);
                writer.WriteEndElement();
            }
        }
    }
}
