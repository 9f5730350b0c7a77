#!/bin/bash
# Builds everything, starts the SQL Server stand-in on a new database, then runs the tests under Mono
# (in Xvfb when there is no display).
set -e
cd "$(dirname "$0")"
./build.sh
db=$(mktemp -d)/winsearch.db
. stubs/SqlServer/serve.sh "$db" SytaNex/sql/WinSearch.sql
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
set -- mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow "$@"
if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a "$@"; fi
