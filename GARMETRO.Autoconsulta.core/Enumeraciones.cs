/*
 * The log's event kinds and the kinds of kiosk movement, whose labels Movimiento holds.
 */
namespace GARMETRO.Autoconsulta.core
{
    /// <summary>
    /// Members take the values 0 upward in declaration order, so Inicio is 0 and Response is 5.
    /// Inserting or reordering a member changes the numbers of those after it.
    /// </summary>
    public enum Evento
    {
        Inicio,
        Fin,
        Error,
        Information,
        Query,
        Response
    }

    /// <summary>
    /// Boleta is 0 and Impresion is 8, numbered implicitly in declaration order.
    /// </summary>
    public enum TipoMovimiento
    {
        Boleta,
        Cupon,
        Certificado,
        TransitosFacturados,
        TransitosNoFacturados,
        Saldo,
        Consulta,
        Ingreso,
        Impresion
    }

    /// <summary>
    /// Ingreso_RUT is 10, as the eleventh implicit member.
    /// </summary>
    public enum SubTipoMovimiento
    {
        ImpresionBoleta,
        ImpresionCupon,
        ImpresionCertificado,
        ImpresionTransitosFacturados,
        ImpresionTransitosNoFacturados,
        ConsultaCertificado,
        ConsultaTransitosFacturados,
        ConsultaTransitosNoFacturados,
        ConsultaBoletas,
        ConsultaSaldo,
        Ingreso_RUT
    }
}
