/*
 * Checks the balance and invoice endpoints, which reshape service data into display strings.
 * Amounts use '.' as the thousands separator. Balance dates are dd-MM-yyyy and invoice dates
 * dd/MM/yyyy. A RUT with or without dots is accepted.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>Jobs answered from the TAG information service: balance and invoices.</summary>
    public class InformacionTagTests
    {
        [Fact]
        public void BalanceListsEachAccountFormattedForChile()
        {
            var saldos = Api.Json("api/garmetro/saldo?pRut=11.111.111-1");
            Assert.Equal(2, saldos.Count());
            var postpago = saldos.Single(s => (long)s["_nroCliente"] == 123456);
            Assert.Equal("POSTPAGO - HABILITADA", (string)postpago["_tipoCuenta"]);
            // 45210 is shown as "45.210".
            Assert.Equal("45.210", (string)postpago["_saldoPendiente"]);
            Assert.Equal("15-12-2026", (string)postpago["_fechaVencimiento"]);
            Assert.Equal("98765", (string)postpago["_numeroBoleta"]);
            var infractora = saldos.Single(s => (long)s["_nroCliente"] == 123457);
            Assert.Equal("INFRACTORA", (string)infractora["_tipoCuenta"]);
            // An account without a due date shows eight zeros, not null or an empty string.
            Assert.Equal("00000000", (string)infractora["_fechaVencimiento"]);
            // The payment document number is a string, "0" when absent.
            Assert.Equal("0", (string)infractora["_numeroDocumentoPago"]);
        }

        [Fact]
        public void UnknownRutAnswersNotFound()
        {
            var (status, body) = Api.Get("api/garmetro/saldo?pRut=12.345.678-9");
            // An unknown RUT gets 404 with a message body here, whereas the cliente endpoint
            // answers null with 200.
            Assert.Equal(HttpStatusCode.NotFound, status);
            Assert.Contains("No se encuentran registros", body);
            Assert.Equal(HttpStatusCode.NotFound, Api.Get("api/garmetro/boleta?pRut=12.345.678-9").Status);
        }

        [Fact]
        public void InvoicesCarryTheirPlatesAndOnlyTheirOwnTrips()
        {
            var boletas = Api.Json("api/garmetro/boleta?pRut=11111111-1");
            var boleta = boletas.Single(b => (string)b["_numeroBoleta"] == "98765");
            Assert.Equal("15/12/2026", (string)boleta["_fechaVencimiento"]);
            Assert.Equal("45.210", (string)boleta["_totalBoleta"]);
            // _patente is an array of objects, each holding its own _patente field.
            Assert.Equal(new[] { "ABCD12", "EFGH34" }, boleta["_patente"].Select(p => (string)p["_patente"]));
            Assert.Equal(new[] { "08:30:15", "19:11:02" }, boleta["detalleTransito"].Select(t => (string)t["horaTransito"]));
            // 98700 keeps only its single trip, so one customer's invoices do not share trips.
            Assert.Single(boletas.Single(b => (string)b["_numeroBoleta"] == "98700")["detalleTransito"]);
        }
    }
}
