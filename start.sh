#!/usr/bin/env bash
# Starts the game-server stand-in on 127.0.0.1 (or reuses the one already running there, so the
# player registered by an earlier start logs in again) and the game pointed at it.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-5123}
dotnet build Game.sln -v q -nologo >/dev/null
up() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if ! up; then
    nohup dotnet run --no-build --project stubs/GameServer -- --port "$PORT" > game-server.log 2>&1 &
    echo "Game server stand-in started (pid $!, log game-server.log); it keeps running for the next start."
    for _ in $(seq 50); do up && break; sleep 0.2; done
fi
export GAME_SERVER_URL="http://127.0.0.1:$PORT" PINKERTON_URL="http://127.0.0.1:$PORT"
dotnet run --no-build --project host -- "$@"
