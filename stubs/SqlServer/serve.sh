# Sourced by test.sh and start.sh: starts the SQL Server stand-in on $WS_SQL_PORT (14330 when unset) with the
# SQLite file and scripts given, stops it when the shell exits, and waits until it listens.
export WS_SQL_PORT=${WS_SQL_PORT:-14330}
dotnet "$(dirname "${BASH_SOURCE[0]}")/bin/Debug/net10.0/SqlServer.dll" "$WS_SQL_PORT" "$@" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
while ! (echo > /dev/tcp/127.0.0.1/$WS_SQL_PORT) 2>/dev/null; do kill -0 $server; sleep 0.2; done
kill -0 $server
