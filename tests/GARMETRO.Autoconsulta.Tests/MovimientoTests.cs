/*
 * Checks that calls send a movement line, read back from the movements log, and write the daily
 * log named for today's date. Movements are sent in the background, so each check waits through
 * Registro.Tras.
 */
using System.Net;
using Xunit;

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>Movements sent to the payment service, and the daily log.</summary>
    public class MovimientoTests
    {
        const string Fecha = @"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d";

        [Fact]
        public void UsabilityTestSendsAMovementAndLogsTheAnswer()
        {
            string patron = "(?m)^2~1~REG~0~" + Fecha + "~" + Fecha + @"~Ingreso~Mensaje de prueba~0~V~Ingreso RUT~1-9~0~0~~~~~~0~0~~~0~~\r?$";
            // The Tras calls are nested: the inner one waits for the movement line, and the outer
            // one then waits for the daily log to record it as registered. The outer offset is
            // taken before the request is made.
            string diario = Registro.Tras(Registro.Diario,
                () => Assert.Matches(patron, Registro.Tras(Registro.Movimientos, () => Assert.Equal(HttpStatusCode.NoContent, Api.Get("api/garmetro/pruebaUsabilidad").Status), patron)),
                @"(?m),R,002;Movimiento registrado\r?$");
            Assert.Matches(@"(?m),R,002;Movimiento registrado\r?$", diario);
        }

        [Fact]
        public void QueryRecordsItsMovementWithLabels()
        {
            string patron = "(?m)^2~1~REG~0~" + Fecha + "~" + Fecha + @"~Consulta~Consulta Saldo~0~V~Consulta Saldo~11.111.111-1~0~0~~~~~~0~0~~~0~~\r?$";
            // A balance query records a Consulta movement carrying the RUT as typed, dots
            // included.
            Assert.Matches(patron, Registro.Tras(Registro.Movimientos, () => Api.Json("api/garmetro/saldo?pRut=11.111.111-1"), patron));
        }

        [Fact]
        public void DailyLogRecordsEachCall()
        {
            string patron = @"(?m)^\d\d:\d\d:\d\d\.\d{3},I,001;Inicio Método\r?$";
            // Even a call that ends in 404 writes the method-start line with a millisecond
            // timestamp.
            Assert.Matches(patron, Registro.Tras(Registro.Diario, () => Api.Get("api/garmetro/saldo?pRut=12.345.678-9"), patron));
        }
    }
}
