/*
 * The log's event kinds and the kinds of kiosk movement. The names with an underscore are the ones
 * the controller uses; each stands for the member whose label Movimiento holds.
 */
namespace GARMETRO.Autoconsulta.core
{
    public enum Evento
    {
        Inicio,
        Fin,
        Error,
        Information,
        Query,
        Response
    }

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
        Impresion,
        TransitoFacturado = TransitosFacturados,
        TransitoNoFacturado = TransitosNoFacturados,
        ImpresionCupon = Cupon
    }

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
        Ingreso_RUT,
        Consulta_Saldo_V2 = ConsultaSaldo,
        Consulta_Boleta = ConsultaBoletas,
        Consulta_Transito_FAC = ConsultaTransitosFacturados,
        Consulta_Transito_NO_FAC = ConsultaTransitosNoFacturados,
        Consulta_Certificado = ConsultaCertificado,
        Impresion_Certificado = ImpresionCertificado,
        Impresion_Cupon_Pago = ImpresionCupon,
        Impresion_Boleta_Detalle = ImpresionBoleta
    }
}
