#!/bin/bash
# Builds everything, starts the SQL Server stand-in on a new database, then runs the tests under Mono
# (in Xvfb when there is no display).
set -e
cd "$(dirname "$0")"
./build.sh
export WS_SQL_PORT=${WS_SQL_PORT:-14330}
db=$(mktemp -u /tmp/winsearch-test-XXXXXX.db)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$WS_SQL_PORT" "$db" 003_Applications/sql/WinSearch.sql &
server=$!
trap 'kill $server; rm -f "$db"' EXIT
while ! (echo > /dev/tcp/127.0.0.1/$WS_SQL_PORT) 2>/dev/null; do kill -0 $server; sleep 0.2; done
kill -0 $server
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
set -- mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow "$@"
if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a "$@"; fi
