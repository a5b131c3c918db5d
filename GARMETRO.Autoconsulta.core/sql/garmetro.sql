-- The kiosk's database: screen messages read by GeneralDao.GetMensaje, and the customers that
-- sp_cliente checks ('C') and registers or updates ('I'). Loading it again changes nothing.
CREATE TABLE IF NOT EXISTS TBL_MENSAJES (
    MEN_ID        serial PRIMARY KEY,
    MOD_ID        integer NOT NULL,
    MEN_CATEGORIA varchar(50) NOT NULL,
    MEN_TIPO      varchar(50) NOT NULL,
    MEN_MENSAJE   text NOT NULL,
    MEN_ESTADO    boolean NOT NULL,
    UNIQUE (MOD_ID, MEN_CATEGORIA, MEN_TIPO)
);

INSERT INTO TBL_MENSAJES (MOD_ID, MEN_CATEGORIA, MEN_TIPO, MEN_MENSAJE, MEN_ESTADO) VALUES
    (1, 'INICIO', 'BIENVENIDA', 'Bienvenido a la autoconsulta de su cuenta', true),
    (1, 'IMPRESION', 'AVISO', 'La impresora no está disponible por el momento', false)
ON CONFLICT DO NOTHING;

CREATE TABLE IF NOT EXISTS TBL_CLIENTES (
    CLI_RUT    varchar(12) PRIMARY KEY,
    CLI_NOMBRE varchar(200) NOT NULL,
    CLI_EMAIL  varchar(200) NOT NULL
);

-- Answers 'code~text': code 0 when the customer is registered ('C') or was saved ('I').
CREATE OR REPLACE FUNCTION sp_cliente(_rut varchar, _cli varchar, _mail varchar, _tipo varchar)
RETURNS text LANGUAGE plpgsql AS $$
BEGIN
    IF _tipo = 'C' THEN
        IF EXISTS (SELECT 1 FROM TBL_CLIENTES WHERE CLI_RUT = _rut) THEN
            RETURN '0~Cliente registrado';
        END IF;
        RETURN '1~Cliente no registrado';
    END IF;
    IF _tipo = 'I' THEN
        UPDATE TBL_CLIENTES SET CLI_NOMBRE = _cli, CLI_EMAIL = _mail WHERE CLI_RUT = _rut;
        IF FOUND THEN
            RETURN '0~Cliente actualizado';
        END IF;
        INSERT INTO TBL_CLIENTES (CLI_RUT, CLI_NOMBRE, CLI_EMAIL) VALUES (_rut, _cli, _mail);
        RETURN '0~Cliente registrado';
    END IF;
    RETURN '2~Tipo de operación desconocido';
END
$$;
