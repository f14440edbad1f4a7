#!/usr/bin/env bash
# Builds the stand-in server and the example, starts the stand-in on a loopback port, runs the
# example against it and ends the stand-in. bash example/run.sh [PASSWORD]
set -e
cd "$(dirname "$0")/.."
port=8737
dotnet build stubs/AppServer/AppServer.csproj -v q -nologo
dotnet build example/Example.csproj -v q -nologo
mono stubs/AppServer/bin/Debug/net48/AppServer.exe $port admin secreto &
server=$!
trap 'kill $server' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/localhost/$port) 2>/dev/null && break; sleep 0.2; done
mono example/bin/Debug/net48/Example.exe localhost $port admin "${1:-secreto}"
