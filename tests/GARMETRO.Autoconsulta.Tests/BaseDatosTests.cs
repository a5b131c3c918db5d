/*
 * Checks endpoints backed by the database: screen messages looked up by type, category and module,
 * customers looked up by RUT, marking a customer as registered, and adding one by POST. The
 * assertions rely on the rows the database already holds, and
 * RegisteredCustomerReadsBackAsVerified changes stored state before it reads it back.
 */
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>Jobs that read or write the kiosk's database.</summary>
    public class BaseDatosTests
    {
        [Fact]
        public void ScreenMessageHasTextAndState()
        {
            var activo = Api.Json("api/GARMETRO/mensaje?pTypo=BIENVENIDA&pCat=INICIO&pModulo=1");
            Assert.Equal("Bienvenido a la autoconsulta de su cuenta", (string)activo["MenTexto"]);
            Assert.Equal(1, (int)activo["MenEstado"]);
            // A message whose state is 0 is still returned with that state rather than being left
            // out.
            Assert.Equal(0, (int)Api.Json("api/GARMETRO/mensaje?pTypo=AVISO&pCat=IMPRESION&pModulo=1")["MenEstado"]);
            // With no message for module 2, the body is JSON null with status 200, not a 404,
            // which is why the token type is checked.
            Assert.Equal(JTokenType.Null, Api.Json("api/GARMETRO/mensaje?pTypo=BIENVENIDA&pCat=INICIO&pModulo=2").Type);
        }

        [Fact]
        public void CustomerComesFromTheServiceAndIsCheckedLocally()
        {
            // The RUT goes in with dots and a lowercase k and comes back as 22222222-K, so the
            // lookup must normalize its input.
            var cliente = Api.Json("api/GARMETRO/cliente?pRut=22.222.222-k");
            Assert.Equal("22222222-K", (string)cliente["CliRut"]);
            Assert.Equal("TRANSPORTES DEL VALLE LTDA", (string)cliente["CliNombre"]);
            Assert.Equal("CONTACTO@VALLE.EXAMPLE", (string)cliente["CliEmail"]);
            Assert.Equal("SI", (string)cliente["CliJudicial"]);
            Assert.Equal("NO", (string)cliente["CliVerificacion"]);
            // An unknown RUT also answers 200 with a null body.
            Assert.Equal(JTokenType.Null, Api.Json("api/GARMETRO/cliente?pRut=12.345.678-9").Type);
        }

        [Fact]
        public void RegisteredCustomerReadsBackAsVerified()
        {
            // updateCliente takes the RUT with no dots or dash, and its reply is a string
            // beginning with "Cliente ". The read that follows sees CliVerificacion set to SI.
            Assert.StartsWith("Cliente ", (string)Api.Json("api/garmetro/updateCliente?pRut=111111111"));
            var cliente = Api.Json("api/GARMETRO/cliente?pRut=11.111.111-1");
            Assert.Equal("SI", (string)cliente["CliVerificacion"]);
            Assert.Equal("NO", (string)cliente["CliJudicial"]);
        }

        [Fact]
        public void AddCustomerAnswersCreatedOrBadRequest()
        {
            var (status, body) = Api.Post("api/garmetro/cliente/add", "{\"CliRut\":\"1-9\",\"CliNombre\":\"ANA\"}");
            Assert.Equal(HttpStatusCode.Created, status);
            Assert.Equal("ANA", (string)JObject.Parse(body)["CliNombre"]);
            // Truncated JSON gets 400, not a server error.
            Assert.Equal(HttpStatusCode.BadRequest, Api.Post("api/garmetro/cliente/add", "{\"CliRut\":").Status);
        }
    }
}
