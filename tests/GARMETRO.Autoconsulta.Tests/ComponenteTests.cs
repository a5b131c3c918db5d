/*
 * Each print test calls an endpoint, then reads what was appended to the prints log to check the
 * line sent to the device and the reply the endpoint returned. Imprime uses Registro.Tras, which
 * notes the log length before the call and polls every 100 ms until the expected line appears or
 * ten seconds pass. Tras returns only the new text. Parallel test runs are disabled, so that text
 * comes from this test's call alone.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>Jobs that go through the kiosk's device component on componentPipe.</summary>
    public class ComponenteTests
    {
        /// <summary>
        /// impreso is a multiline regex used twice: to stop Tras polling and to assert on the
        /// result. If it never matches, Tras gives up after ten seconds and Matches fails.
        /// respuesta is the JSON string the endpoint should return.
        /// </summary>
        static string Imprime(string path, string impreso, string respuesta)
        {
            string recibido = null;
            // recibido is assigned inside the lambda because Tras takes an Action and returns the
            // log text, not the call's result.
            string nuevo = Registro.Tras(Registro.Impresiones, () => recibido = (string)Api.Json(path), impreso);
            Assert.Matches(impreso, nuevo);
            Assert.Equal(respuesta, recibido);
            return nuevo;
        }

        [Fact]
        public void PrintCouponSendsTheCoupon()
        {
            // The leading ';' of the query value does not reach the device line, which carries
            // prefix 102 and the coupon fields.
            Imprime("api/garmetro/printCupon?datosCupon=;CUPON,1,100", @"(?m)^102~NII ExD NP-K305~CUPON,1,100\r?$", "");
        }

        [Fact]
        public void PrintPaymentCouponSendsItsFieldsAndAnswersTheReply()
        {
            // This has the same shape as the coupon but uses the longer printer field, and the
            // endpoint answers with the reply text "OK~".
            Imprime("api/garmetro/printCuponPago?arregloDatos=;PAGO,2,200", @"(?m)^102~NII ExD NP-K3053~PAGO,2,200\r?$", "OK~");
        }

        [Fact]
        public void PrintCertificateSendsEachCertificate()
        {
            // Kind 107~1 is followed by each certificate as plate,folio,transit date,payment date,
            // joined by ';'. These are the same records CertificatesOrNo reads.
            Imprime("api/garmetro/printCertificado?pRut=11.111.111-1&pPatente=ABCD12",
                @"(?m)^107~1~ABCD12,12345,10-10-2026,20-10-2026;ABCD12,12399,12-11-2026,25-11-2026\r?$", "OK~");
        }

        [Fact]
        public void PrintBilledTripsSendsTheDetailOrNamesTheInvoicesWithout()
        {
            Imprime("api/garmetro/printTransitosFacturados?pPatente=ABCD12&pTransitos=;500002",
                @"(?m)^107~2~ABCD12,20-06-2026,07:15:44,P03,Concesionaria Norte,500002;ABCD12,22-06-2026,18:30:00,P04,Concesionaria Norte,500002\r?$", "OK");
            // Of ;500003;500001, only 500001 follows "NOK~ " in the reply.
            Assert.Equal("NOK~ 500001", (string)Api.Json("api/garmetro/printTransitosFacturados?pPatente=ABCD12&pTransitos=;500003;500001"));
        }

        [Fact]
        public void PrintUnbilledTripsSendsEachTripOrAnswersNotFound()
        {
            // Kind 107~3 lists each unbilled trip with plate, dates and term label, matching what
            // nofacturado returns.
            Imprime("api/garmetro/printTransitosNoFacturados?pPatente=ABCD12",
                @"(?m)^107~3~ABCD12,01-12-2026,31-12-2099,En Plazo,Concesionaria Norte;ABCD12,05-01-2020,25-01-2020,Fuera de Plazo,Concesionaria Sur\r?$", "OK~");
            // A plate with no unbilled trips gets 404.
            Assert.Equal(HttpStatusCode.NotFound, Api.Get("api/garmetro/printTransitosNoFacturados?pPatente=ZZZZ99").Status);
        }

        [Fact]
        public void PrintInvoiceSendsItsLinkOrAnswersNotFound()
        {
            // The boletas pair is customer number,invoice number. The device line is 101~pdf~
            // followed by the invoice link and the number.
            Imprime("api/garmetro/printBoleta?boletas=;123456,98700&rut=11.111.111-1",
                @"(?m)^101~pdf~https://boletas.example/0000098700.pdf,98700\r?$", "OK~");
            // An invoice with no link gets 404.
            Assert.Equal(HttpStatusCode.NotFound, Api.Get("api/garmetro/printBoleta?boletas=;123456,11111&rut=11.111.111-1").Status);
        }

        [Fact]
        public void PrintInvoiceAndDetailPrintsTripsUpToTheLimitAndNamesTheRest()
        {
            // 98765 gets its trips printed as 107~2, but 98700, which does have one trip, gets no
            // detail line and is named in the reply as " 98700".
            string nuevo = Imprime("api/garmetro/printBoletaDetalle?boletas=;123456,98765;123456,98700&rut=11111111-1",
                @"(?m)^107~2~ABCD12,03/11/2026,08:30:15,P12,Concesionaria Norte,98765;EFGH34,04/11/2026,19:11:02,P07,Concesionaria Sur,98765\r?$", " 98700");
            // Split('\n')[0] checks that the PDF line is the first new line, written before the
            // trip detail.
            Assert.Matches(@"(?m)^101~pdf~https://boletas.example/0000098765.pdf,98765\r?$", nuevo.Split('\n')[0]);
            Assert.DoesNotMatch("(?m)^107~2~.*,98700", nuevo);
        }

        [Fact]
        public void ReadersReturnTheReplyFields()
        {
            // Each reader returns a JSON array of the reply fields: status first, then value,
            // which is empty when the reply has none.
            Assert.Equal(new[] { "OK", "11111111-1" }, Api.Json("api/garmetro/cedula").Select(c => (string)c));
            Assert.Equal(new[] { "OK", "" }, Api.Json("api/garmetro/cedulaDedo").Select(c => (string)c));
            Assert.Equal(new[] { "OK", "" }, Api.Json("api/garmetro/cedulaValida").Select(c => (string)c));
        }
    }
}
