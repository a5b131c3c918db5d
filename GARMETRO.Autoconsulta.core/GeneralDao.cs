/*
 * Reads kiosk screen messages and registers or looks up customers in the PostgreSQL database.
 * Every method reads the connection string named by _ConexionString from the configuration, passes
 * it through Encripto.Desencriptar and opens its own connection for that one call. GetMensaje runs
 * a parameterized SELECT and sends its errors to the log. The two customer methods call the stored
 * procedure sp_cliente with the same four parameters and different values, read its '~'-separated
 * answer and rethrow failures.
 */
using ClsEncriptar;
using Npgsql;
using System;
using System.Configuration;
using System.Data;

namespace GARMETRO.Autoconsulta.core
{
    public class GeneralDao :IGeneralDao
	{
        #region Declaraciones
        private String _ConexionString = "conectionGARMETRO";
		private String _MPREFIX = String.Empty;
        #endregion

		/// <summary>
		/// Returns null when no row matches or an error occurs before any row is read; with several
		/// matching rows the last one wins, because each row replaces oMensaje.
		/// </summary>
		public MensajeDto GetMensaje(string pTipoMsg, string pCat, int pModulo)
		{
			MensajeDto oMensaje = null;
            Encripto _Encripto = new Encripto();
            // These lines run outside the try, so a missing configuration entry or a failure in
            // Desencriptar reaches the caller instead of the log.
            string _ConnectionStr = ConfigurationManager.ConnectionStrings[_ConexionString].ConnectionString;
            string _Str_DesEncriptado = _Encripto.Desencriptar(_ConnectionStr);
            Log.Write("[GetMensaje]", "Cadena de conexion obtenida", Evento.Information);

            try
			{
                using (var conexionBD = new NpgsqlConnection(_Str_DesEncriptado))
                {
                    Log.Write("[GetMensaje]", "Inicio Conexion BD", Evento.Information);
                    conexionBD.Open();
					NpgsqlTransaction trx = conexionBD.BeginTransaction();

					String _Query = "SELECT MEN_MENSAJE, MEN_ESTADO FROM TBL_MENSAJES WHERE MOD_ID = @modulo AND MEN_CATEGORIA = @categoria AND MEN_TIPO = @tipo";
					NpgsqlCommand _command = new NpgsqlCommand(_Query, conexionBD);
					_command.Parameters.AddWithValue("modulo", pModulo);
					// A null category or type becomes DBNull, and because an equality test against
					// NULL is never true in SQL, such a call finds no rows and returns null.
					_command.Parameters.AddWithValue("categoria", (object)pCat ?? DBNull.Value);
					_command.Parameters.AddWithValue("tipo", (object)pTipoMsg ?? DBNull.Value);
					NpgsqlDataReader _datareader = _command.ExecuteReader();
					if (_datareader.HasRows)
					{
						while (_datareader.Read())
						{
							oMensaje = new MensajeDto();
							oMensaje.MenTexto = _datareader["MEN_MENSAJE"].ToString();
						
							// The column text, such as True or False, is parsed to a boolean and
							// stored as 1 or 0; text that is not a boolean throws FormatException,
							// which the catch logs.
							Boolean _Estado = Convert.ToBoolean(_datareader["MEN_ESTADO"].ToString());
							if(_Estado == true)
							{
								oMensaje.MenEstado = 1;
							}
							else
							{
								oMensaje.MenEstado = 0;
							}
						}
                        Log.Write("[GetMensaje]", "Ejecución OK", Evento.Information);
                    }
                    Log.Write("[GetMensaje]", "Termino de Consulta a la BD", Evento.Information);
                }
			}
			catch (Exception e)
			{
				Log.Write("[GetMensaje]", e.StackTrace.ToString(), Evento.Error);
			}

			return oMensaje;
		}

		/// <summary>
		/// Sends the customer's rut, the name and email upper-cased, and tipo 'I' to sp_cliente,
		/// then returns the second '~' field of the last returned row, e.g. 0~abc gives abc; with
		/// no rows it returns Error.
		/// </summary>
		public string UpdateCreateInformacionCliente(ClienteDto pCliente)
		{
			_MPREFIX = "[UpdateCreateInformacionCliente]";
			String oResult = string.Empty;
            String pResult = string.Empty;
            Encripto _Encripto = new Encripto();
            string _ConnectionStr = ConfigurationManager.ConnectionStrings[_ConexionString].ConnectionString;
            string _Str_DesEncriptado = _Encripto.Desencriptar(_ConnectionStr);

            try
			{
				NpgsqlCommand _command = new NpgsqlCommand();

                using (var conexionBD = new NpgsqlConnection(_Str_DesEncriptado))
                {
					_command.Connection = conexionBD;
					conexionBD.Open();
					NpgsqlTransaction trx = conexionBD.BeginTransaction();


					_command.CommandText = "sp_cliente";
					_command.CommandType = CommandType.StoredProcedure;

					_command.Parameters.Add(new NpgsqlParameter
					{
						NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
						ParameterName = ":_rut",
						NpgsqlValue = pCliente.CliRut
					});

					// A null CliNombre or CliEmail throws here and reaches the caller as the
					// rethrown exception below.
					_command.Parameters.Add(new NpgsqlParameter
					{
						NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
						ParameterName = ":_cli",
						NpgsqlValue = pCliente.CliNombre.ToUpper()
					});

					_command.Parameters.Add(new NpgsqlParameter
					{
						NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
						ParameterName = ":_mail",
						NpgsqlValue = pCliente.CliEmail.ToUpper()
					});

					_command.Parameters.Add(new NpgsqlParameter
					{
						NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
						ParameterName = ":_tipo",
						NpgsqlValue = 'I'
					});

					NpgsqlDataReader dr = _command.ExecuteReader();
					if (dr.HasRows)
					{
						while (dr.Read())
						{
							pResult = dr[0].ToString();
						}
						// An answer without '~' leaves a one-element array, so pRes[1] throws
						// IndexOutOfRangeException, and the caller receives the rethrown
						// exception.
						string[] pRes = pResult.Split('~');

						if (pRes[0] == "0")
							oResult = pRes[1];
						else
						{
							oResult = pRes[1];
						}
					}
					else
						oResult = "Error"; //Mientras es sin Rut
					dr.Close();
					trx.Commit();
                }
			}
			catch (Exception e)
			{
				// The new exception carries only the original stack trace text as its message and
				// has no inner exception, so the original type and message are lost.
				throw new Exception(e.StackTrace.ToString());
			}

			return oResult;
		}

        /// <summary>
        /// Checks whether the rut is known by calling sp_cliente with an empty name and email and
        /// tipo 'C'; it returns SI when the first '~' field of the last row is 0, e.g. 0~abc or a
        /// plain 0, and NO for any other value or when no row comes back.
        /// </summary>
        public String obtenerInformacionClienteLocal(string pRut)
        {
            _MPREFIX = "[obtenerInformacionClienteLocar]";
            String oResult = string.Empty;
            String pResult = string.Empty;
            Encripto _Encripto = new Encripto();
            string _ConnectionStr = ConfigurationManager.ConnectionStrings[_ConexionString].ConnectionString;
            string _Str_DesEncriptado = _Encripto.Desencriptar(_ConnectionStr);

            try
            {
                NpgsqlCommand _command = new NpgsqlCommand();

                using (var conexionBD = new NpgsqlConnection(_Str_DesEncriptado))
                {
                    _command.Connection = conexionBD;
                    conexionBD.Open();
                    NpgsqlTransaction trx = conexionBD.BeginTransaction();

                    

                    _command.CommandText = "sp_cliente";
                    _command.CommandType = CommandType.StoredProcedure;

                    _command.Parameters.Add(new NpgsqlParameter
                    {
                        NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
                        ParameterName = ":_rut",
                        NpgsqlValue = pRut
                    });

                    _command.Parameters.Add(new NpgsqlParameter
                    {
                        NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
                        ParameterName = ":_cli",
                        NpgsqlValue = ""
                    });

                    _command.Parameters.Add(new NpgsqlParameter
                    {
                        NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
                        ParameterName = ":_mail",
                        NpgsqlValue = ""
                    });

                    _command.Parameters.Add(new NpgsqlParameter
                    {
                        NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Varchar,
                        ParameterName = ":_tipo",
                        NpgsqlValue = 'C'
                    });

                    NpgsqlDataReader dr = _command.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            pResult = dr[0].ToString();
                        }
                        string[] pRes = pResult.Split('~');

                        if (pRes[0] == "0")
                        {
                            oResult = "SI";
                        }
                        else
                        {
                            oResult = "NO";
                        }
                    }
                    else
                        oResult = "NO"; //Mientras es sin Rut
                }
            }
            catch (Exception e)
            {
                // Failures reach the caller as in UpdateCreateInformacionCliente, as an exception
                // whose message is the stack trace.
                throw new Exception(e.StackTrace.ToString());
            }

            return oResult;
        }
    }
}
