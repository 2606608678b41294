#!/usr/bin/env bash
# The start: builds, runs the score server stand-in on 127.0.0.1, then the game, which reads commands from standard input.
set -e
cd "$(dirname "$0")"
port=${LEADERBOARD_PORT:-5080}
build=$(dotnet build -v q -nologo) || { echo "$build"; exit 1; }
dotnet stubs/LeaderboardServer/bin/Debug/net10.0/LeaderboardServer.dll "$port" &
server=$!
trap 'kill $server' EXIT

until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
    sleep 0.1
done

# The game's own server address stays in the code; the proxy setting brings its requests here.
http_proxy="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
