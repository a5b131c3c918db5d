/*
 * The contracts that the controller calls and that GetGARMETRO, SaldoDao, GeneralDao and
 * TransitoDao implement.
 */
using System.Collections.Generic;

namespace GARMETRO.Autoconsulta.core
{
    /// <summary>
    /// Customer queries go by RUT and trip queries by plate. GetCertificados takes both, and
    /// GetPatenteInfractora takes a RUT, not a plate.
    /// </summary>
    public interface IGetGARMETRO
    {
        ClienteDto GetInformacionCliente(string pRut);
        List<SaldoDto> GetSaldo(string strRut);
        List<BoletaDto> GetBoletas(string pRut);
        List<DETALLE_TRANSITO> GetTransitosNoFacturados(string pPatente);
        List<TransitosFacturadosDto> GetTransitosFacturados(string pPatente);
        List<CertificadosDto> GetCertificados(string pRut, string pPatente);
        List<TransitosNoFacDto> GetPatenteInfractora(string pRut);
        /// <summary>
        /// Unlike the other members, it answers with a single string rather than a list or DTO.
        /// </summary>
        string GetTransitos(string pPatente);
    }

    public interface ISaldoDao
    {
        List<SaldoDto> GetSaldo(string strRut);
    }

    /// <summary>
    /// GetMensaje selects a message by two string keys and an integer module. Both
    /// client-information methods answer with a plain string.
    /// </summary>
    public interface IGeneralDao
    {
        MensajeDto GetMensaje(string pTipoMsg, string pCat, int pModulo);
        string UpdateCreateInformacionCliente(ClienteDto pCliente);
        string obtenerInformacionClienteLocal(string pRut);
    }

    /// <summary>
    /// Both lookups go by plate. For non-billed trips this layer yields DetalleTransitoDto rows,
    /// while IGetGARMETRO yields DETALLE_TRANSITO, a different row type.
    /// </summary>
    public interface ITransitoDao
    {
        List<DetalleTransitoDto> GetDetalleTransitoNoFacturados(string pPatente);
        List<TransitosFacturadosDto> GetDetalleTransitoFacturados(string pPatente);
    }
}
