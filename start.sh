#!/usr/bin/env bash
# Starts the game-server stand-in on 127.0.0.1 and the game pointed at it.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-5123}
dotnet build Game.sln -v q -nologo >/dev/null
dotnet run --no-build --project stubs/GameServer -- --port "$PORT" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
export GAME_SERVER_URL="http://127.0.0.1:$PORT" PINKERTON_URL="http://127.0.0.1:$PORT"
dotnet run --no-build --project host -- "$@"
