#!/usr/bin/env bash
# Starts the stand-in servers and the host (scene 0) together; the host reads commands from
# standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${STANDIN_PORT:-8765}
dotnet build examples/Host/Host.csproj -v q -nologo >/dev/null
dotnet build stubs/Server/Server.csproj -v q -nologo >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/StandInServer.dll stubs/Server/data "$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
STANDIN_SERVER="http://127.0.0.1:$port" dotnet examples/Host/bin/Debug/net10.0/Host.dll
