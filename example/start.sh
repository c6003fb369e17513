#!/usr/bin/env bash
# Starts the licence server stand-in and the game's console host; the server stops with the game.
set -e
cd "$(dirname "$0")/.."
dotnet build -v q stubs/LicenseServer/LicenseServer.csproj >/dev/null
dotnet build -v q example/Example.csproj >/dev/null
dotnet stubs/LicenseServer/bin/Debug/net10.0/LicenseServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll
