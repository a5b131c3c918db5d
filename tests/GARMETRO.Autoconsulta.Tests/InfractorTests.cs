/*
 * Checks the plate-based endpoints: unbilled trips with their term, billed invoices, whether a
 * plate has trips, and certificates for a RUT and plate.
 */
using System.Linq;
using Xunit;

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>Jobs answered from the infractor and certificates services, by plate.</summary>
    public class InfractorTests
    {
        [Fact]
        public void UnbilledTripsAreInOrOutOfTermByTheirDeadline()
        {
            var transitos = Api.Json("api/garmetro/nofacturado?pPatente=ABCD12");
            // The first trip's deadline, 31-12-2099, is ahead and gives En Plazo. The second,
            // 25-01-2020 as the print test shows, is past and gives Fuera de Plazo.
            Assert.Equal(new[] { "En Plazo", "Fuera de Plazo" }, transitos.Select(t => (string)t["_PLAZO_COMPRA"]));
            Assert.Equal("31-12-2099", (string)transitos[0]["_FECHA_COMPRA_PASE"]);
        }

        [Fact]
        public void BilledTripsAreTheThreeLatestByDueDate()
        {
            var facturados = Api.Json("api/garmetro/facturado?pPatente=ABCD12");
            // Exactly three invoices come back, ordered by due date rather than by number: 500002,
            // 500004, 500003.
            Assert.Equal(new[] { "500002", "500004", "500003" }, facturados.Select(f => (string)f["_numeroBoleta"]));
            Assert.Equal("23.450", (string)facturados[0]["_totalBoleta"]);
        }

        [Fact]
        public void HasTripsAnswersSiOrNo()
        {
            // The answer is a JSON string, SI or NO, not a boolean.
            Assert.Equal("SI", (string)Api.Json("api/GARMETRO/transitos?pPatente=EFGH34"));
            Assert.Equal("NO", (string)Api.Json("api/GARMETRO/transitos?pPatente=ZZZZ99"));
        }

        [Fact]
        public void CertificatesOrNo()
        {
            var certificados = Api.Json("api/garmetro/certificado?pRut=11.111.111-1&pPatente=ABCD12");
            Assert.Equal(new[] { "12345", "12399" }, certificados.Select(c => (string)c["_folio"]));
            Assert.Equal("ABCD12", (string)certificados[0]["_patente"]);
            Assert.Equal("10-10-2026", (string)certificados[0]["_fechaTransito"]);
            Assert.Equal("20-10-2026", (string)certificados[0]["_fechaPago"]);
            // With no certificates the body is the string "NO" instead of an empty array, so
            // callers must check the token type.
            Assert.Equal("NO", (string)Api.Json("api/garmetro/certificado?pRut=11111111-1&pPatente=ZZZZ99"));
        }
    }
}
