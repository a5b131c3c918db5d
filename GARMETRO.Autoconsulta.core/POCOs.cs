/*
 * Declares plain data holders that have public auto-properties and no logic. The uppercase classes
 * form one object graph. TAG holds a CTA_CONTRATO, a BOLETA and a DETALLE_TRANSITO, and
 * DETALLE_TRANSITO points to a PATENTE, which in turn points to a CTA_CONTRATO. The Dto classes
 * are flat strings and lists. SaldoDao fills SaldoDto, and TransitoDao fills
 * TransitosFacturadosDto with nested DetalleTransitoDto rows; both store their values already
 * formatted as text.
 */
using System;
using System.Collections.Generic;

namespace GARMETRO.Autoconsulta.core
{
    #region BOLETA POCO


    /// <summary>
    /// Has no properties, so the BOLETA held by a TAG carries no data of its own.
    /// </summary>
    public class BOLETA
    {       

        public BOLETA()
        {
           
        }
    }
    #endregion

    #region BoletaDto
    /// <summary>
    /// A PatenteDto in _patente can point back to a BoletaDto through its _boleta, so the object
    /// graph can contain a cycle.
    /// </summary>
    public class BoletaDto
    {
       public BoletaDto()
        {
        }

        public string _numeroCliente { get; set; }
        public List<PatenteDto> _patente { get; set; }
        public string _tipoCuenta { get; set; }
        public string _numeroBoleta { get; set; }
        public string _fechaVencimiento { get; set; }
        public string _totalBoleta { get; set; }
        public string _estadoBoleta { get; set; }
        public string _linkBoleta { get; set; }
        public List<DetalleTransitoDto> detalleTransito { get; set; }
    }

    #endregion


    #region CertificadosPoco

    public class CertificadosDto
    {
        public CertificadosDto()
        {
            
        }

        public string _patente { get; set; }
        public string _folio { get; set; }
        public string _fechaTransito { get; set; }
        public string _fechaPago { get; set; }
    }
    #endregion


    #region CTA_CONTRATO POCO
    public class CTA_CONTRATO
    {
        public CTA_CONTRATO()
        {

            
        }
    }
    #endregion



    #region CUENTA CONTRATO DTO 
    public class CuentaContratoDto
    {
        public CuentaContratoDto()
        {
           
        }

        /// <summary>
        /// Every field here is a string, the balance and the paid flag included, so no numeric or
        /// date check happens on assignment.
        /// </summary>
        public string _NUMERO_CUENTA_CONTRATO { get; set; }
        public string _TIPO_CUENTA { get; set; }
        public string _INHABILITADA { get; set; }
        public string _NUMERO_ULTIMA_BOLETA { get; set; }
        public string _TOTAL_BOLETA { get; set; }
        public string _SALDO_CUENTA { get; set; }
        public string _FECHA_VENCIMIENTO { get; set; }
        public string _PAGADA_NOPAGADA { get; set; }

    }
    #endregion


    #region  DETALLE TRANSITO DTO
    /// <summary>
    /// TransitoDao sets only concesionariaTransito, fechaTransito, horaTransito, numeroBoleta,
    /// patenteTransito and porticoTransito, so sentidoTransito, tarifaTransito, tipoDia and
    /// valorTransito stay null on that path.
    /// </summary>
    public class DetalleTransitoDto
    {
        public string concesionariaTransito { get; set; }
        public string fechaTransito { get; set; }
        public string horaTransito { get; set; }
        /// <summary>
        /// TransitoDao stores this value with the leading zeros it was received with, unlike
        /// TransitosFacturadosDto._numeroBoleta.
        /// </summary>
        public string numeroBoleta { get; set; }
        public string patenteTransito { get; set; }
        public string porticoTransito { get; set; }
        public string sentidoTransito { get; set; }
        public string tarifaTransito { get; set; }
        public string tipoDia { get; set; }
        public string valorTransito { get; set; }



    }
    #endregion




    #region DETALLE_TRANSITO POCO
    /// <summary>
    /// Ties one passage to its plate through a PATENTE object rather than through a plate string.
    /// </summary>
    public class DETALLE_TRANSITO
    {
        public DETALLE_TRANSITO()
        {
            

        }

        public PATENTE _PATENTE_TRANSITO { get; set; }
        public string _FECHA_TRANSITO { get; set; }
        public string _HORA_TRANSITO { get; set; }
        public string _SENTIDO_TRANSITO { get; set; }
        public string _PORTICO_TRANSITO { get; set; }
        public string _TIPO_DIA { get; set; }
        public string _CONCESIONARIA_TRANSITO { get; set; }
        public string _TARIFA_TRANSITO { get; set; }
        public string _VALOR_TRANSITO { get; set; }
        public string _FECHA_COMPRA_PASE { get; set; }
        public string _PLAZO_COMPRA { get; set; }

    }
    #endregion





    #region PATENTE POCO
    public class PATENTE
    {
        public PATENTE()
        {

        }


        public CTA_CONTRATO _NUMERO_CUENTA_CONTRATO { get; set; }
        public string _NRO_PATENTE { get; set; }

    }
    #endregion


    #region PATENTE DTO
    public class PatenteDto
    {
        public PatenteDto()
        {
        }

       public BoletaDto _boleta { get; set; }
        public string _patente { get; set; }
    }
    #endregion










    #region SALDO DTO  
    public class SaldoDto
    {
        public SaldoDto()
        {
          
        }

        /// <summary>
        /// This is the only numeric field. SaldoDao parses the account number into it, so leading
        /// zeros are lost: "000456" becomes 456.
        /// </summary>
        public Int64 _nroCliente { get; set; }
        public string _tipoCuenta { get; set; }
        /// <summary>
        /// SaldoDao has already formatted this value with group separators and no decimals, so it
        /// must be parsed back before it can be summed.
        /// </summary>
        public string _saldoPendiente { get; set; }
        public string _numeroBoleta { get; set; }
        /// <summary>
        /// Holds either a short date string or the literal "00000000", which SaldoDao passes
        /// through unchanged.
        /// </summary>
        public string _fechaVencimiento { get; set; }
        public string _nombreCliente { get; set; }
        public string _numeroDocumentoPago { get; set; }

    }
    #endregion


    #region TAG POCO
    /// <summary>
    /// Root of the uppercase graph. Its three object members default to null, and the constructor
    /// fills none of them.
    /// </summary>
    public class TAG
    {
        public TAG()
        {
           
        }

        public string _RUT { get; set; }
        public string _EMPRESA_JUDICIAL { get; set; }
        public string _NOMBRE_CLIENTE { get; set; }
        public string _DIRECCION { get; set; }
        public string _EMAIL { get; set; }
        public string _ENVIAR_BOLETA_POR_EMAIL { get; set; }
        public CTA_CONTRATO _CTA_CONTRATO { get; set; }
        public BOLETA _BOLETA { get; set; }
        public DETALLE_TRANSITO _DETALLE_TRANSITO { get; set; }



    }
    #endregion


    #region TransitosFacturadosDto
    /// <summary>
    /// TransitoDao builds one of these per invoice row. detalleTransito stays null when the service
    /// returns no detail table, rather than becoming an empty list.
    /// </summary>
    public class TransitosFacturadosDto
    {
        public TransitosFacturadosDto()
        {

        }

        public string _numeroBoleta { get; set; }
        public string _totalBoleta { get; set; }
        public string _fechaVencimiento { get; set; }
        /// <summary>
        /// TransitoDao does not set _hora, _concesionaria or _portico, so they stay null on that
        /// path.
        /// </summary>
        public string _hora { get; set; }
        public string _estado { get; set; }
        public string _concesionaria { get; set; }
        public string _portico { get; set; }
        public List<DetalleTransitoDto> detalleTransito { get; set; }
    }
    #endregion






    #region TransitosNoFacturadosDto 
    /// <summary>
    /// The nested classes are private, so only code inside this class can name them. Unlike the Dto
    /// classes above, they type dates as DateTime and several values as a single Char.
    /// </summary>
    public class TransitosNoFacDto
    {
        public TransitosNoFacDto()
        {
            
        }
        private class TransitosNoFac
        {
            public DateTime _FECHA_TRANSITO { get; set; }
            public Char _CONCESIONARIA_TRANSITO { get; set; }
            public DateTime _FECHA_PLAZO_COMPRA { get; set; }
        }
        private class TransitosFac
        {
            public DateTime _FECHA_TRANSITO { get; set; }
            public Char _CONCESIONARIA_TRANSITO { get; set; }
            public Char _TOTAL_BOLETA { get; set; }
            public Char _NUMERO_BOLETA { get; set; }
            public DateTime _FECHA_VENCIMIENTO { get; set; }
            public Char _PAGADA { get; set; }
            public DateTime _FECHA_PAGO { get; set; }
            public string _LINK_PDF { get; set; }
        }
        private class DetalleTransito
        {
            public string _PATENTE { get; set; }
            public DateTime _FECHA_TRANSITO { get; set; }
            public string _HORA_TRANSITO { get; set; }
            public string _PORTICO_TRANSITO { get; set; }
            public string _CONSECIONARIA_TRANSITO { get; set; }
        }
    }
    #endregion
}
