#!/usr/bin/env bash
# Builds the host and the server stand-in, starts the server on 127.0.0.1:$PORT (default 5080), then runs the
# host, which reads its commands from standard input. Device data and server state stay under ./data.
set -euo pipefail
cd "$(dirname "$0")/.."
PORT=${PORT:-5080}
dotnet build -nologo -v q stubs/GameServer/GameServer.csproj >&2
dotnet build -nologo -v q host/Host.csproj >&2
mono stubs/GameServer/bin/Debug/GameServer.exe "$PORT" stubs/GameServer/data data/server >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.2; done
export UNITY_PERSISTENT_DATA_PATH=${UNITY_PERSISTENT_DATA_PATH:-$PWD/data/device}
mono host/bin/Debug/Host.exe "$PORT"
