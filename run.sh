#!/usr/bin/env bash
# Builds the solution and starts what the API needs: PostgreSQL with the core's schema, the SOAP
# stand-in for the back-office services and the stand-in for the kiosk's device component, which
# writes what it printed and the movements it received to .run/.
#   ./run.sh        then runs the API in the foreground (http://127.0.0.1:9000/)
#   ./run.sh test   starts the API in the background and runs the tests against it
set -euo pipefail
cd "$(dirname "$0")"
export LANG=es_CL.UTF-8
RUN=$PWD/.run
mkdir -p "$RUN"
export GARMETRO_RUN_DIR=$RUN

export DOTNET_CLI_UI_LANGUAGE=en
if curl -s -o /dev/null http://127.0.0.1:9000/; then echo "port 9000 is taken: stop the program running there first" >&2; exit 1; fi
dotnet build GARMETRO.slnx -nologo -v q -clp:NoSummary

# PostgreSQL: start the cluster when it is down, create the role and database, load the schema.
# Its tools run in the C locale, which every machine has.
pg() { LANG=C.UTF-8 "$@"; }
pg pg_isready -h 127.0.0.1 -q || pg pg_ctlcluster 15 main start
admin() { pg runuser -u postgres -- psql -X -q -t -v ON_ERROR_STOP=1 -c "$1"; }
admin "SELECT 1 FROM pg_roles WHERE rolname = 'garmetro'" | grep -q 1 || admin "CREATE ROLE garmetro LOGIN PASSWORD 'garmetro'"
admin "SELECT 1 FROM pg_database WHERE datname = 'garmetro'" | grep -q 1 || admin "CREATE DATABASE garmetro OWNER garmetro"
db() { PGPASSWORD=garmetro PGOPTIONS=--client-min-messages=warning pg psql -X -q -h 127.0.0.1 -U garmetro -d garmetro -v ON_ERROR_STOP=1 "$@"; }
db -f GARMETRO.Autoconsulta.core/sql/garmetro.sql

pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
background() { local log=$1; shift; "$@" >"$RUN/$log.log" 2>&1 & pids+=($!); }
wait_http() { for _ in $(seq 60); do curl -s -o /dev/null "$1" && return 0; sleep 1; done; echo "no answer at $1" >&2; exit 1; }

API=GARMETRO.Autoconsulta.Api/bin/Debug/net48/GARMETRO.Autoconsulta.Api.exe
background soap mono stubs/ServiciosBackOffice/bin/Debug/net48/ServiciosBackOffice.exe "$API.config" stubs/ServiciosBackOffice/datos.json
wait_http http://127.0.0.1:9001/ZWSAVN_ConsultaTag/ConsultaInfoTagWS
background componente mono stubs/ComponenteKiosco/bin/Debug/net48/ComponenteKiosco.exe "$RUN" 11111111-1
if [ "${1:-}" = test ]; then
    db -c "TRUNCATE TBL_CLIENTES"  # every test run starts with no customer registered
    background api mono "$API"
    wait_http http://127.0.0.1:9000/
    dotnet test tests/GARMETRO.Autoconsulta.Tests --no-build -nologo
else
    mono "$API"
fi
