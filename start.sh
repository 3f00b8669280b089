#!/usr/bin/env bash
# Starts the stand-ins of stubs/ on their default loopback ports, waits until each listens, then
# the API on http://127.0.0.1:5080 (the address appsettings.json gives the institutes). Ctrl+C
# stops them all.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build SyleFen.sln -v q -nologo
trap 'kill $(jobs -p) 2>/dev/null' EXIT
for stub in SqlServerStub LicenceServerStub ShopStub; do
  log=$(mktemp)
  dotnet "stubs/$stub/bin/Debug/net10.0/$stub.dll" > "$log" 2>&1 &
  pid=$!
  until grep -q "^listening on" "$log"; do
    kill -0 $pid 2>/dev/null || { cat "$log"; exit 1; }
    sleep 0.5
  done
  grep "^listening on" "$log" | sed "s/^/$stub: /"
done
dotnet 004_SyleFenWebApi/bin/Debug/net10.0/SyleFen.WebApi.dll --contentRoot "$PWD/004_SyleFenWebApi" --urls http://127.0.0.1:5080 &
wait $!
