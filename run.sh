#!/usr/bin/env bash
# Starts the stand-in game server and the game's host together; commands go to the host on stdin.
# Settings (environment): GAME_VERSION, GAME_DATA_DIR, GAME_DEVICE_ID, FB_USER_ID, FB_USER_NAME (README).
set -e
cd "$(dirname "$0")"
dotnet build host/Host.csproj -v q -nologo -clp:ErrorsOnly >&2
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo -clp:ErrorsOnly >&2
export GAME_DATA_DIR="${GAME_DATA_DIR:-$PWD/.gamedata}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > "${SERVER_LOG:-/tmp/gameserver.log}" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/8276) 2>/dev/null && break; sleep 0.2; done
mono host/bin/Debug/net48/Host.exe "$@"
