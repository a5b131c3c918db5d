using System.Net;
using Xunit;

namespace GARMETRO.Autoconsulta.Tests
{
    public class SaldoTests
    {
        [Fact]
        public void UnknownRutAnswersNotFound()
        {
            var (status, body) = Api.Get("api/garmetro/saldo?pRut=12.345.678-9");
            Assert.Equal(HttpStatusCode.NotFound, status);
            Assert.Contains("No se encuentran registros", body);
        }
    }
}
