#!/bin/bash
# Starts the program: the Word stand-in loading the WSWord add-in on a document, beside the SQL Server stand-in
# (the database file WS_DATABASE, winsearch.db when unset, created from the schema when missing), in Xvfb when
# there is no display. Type a toolbar or menu caption to click it; "quit" shuts the add-in down.
# Usage: ./start.sh <document> [--version <Word version>]
set -e
here=$(cd "$(dirname "$0")" && pwd)
doc=$(realpath "$1"); shift
"$here/build.sh" >&2
db=${WS_DATABASE:-$here/winsearch.db}
[ -f "$db" ] && schema= || schema=$here/SytaNex/sql/WinSearch.sql
. "$here/stubs/SqlServer/serve.sh" "$db" $schema >&2
export WS_LOGIN=${WS_LOGIN-127.0.0.1,$WS_SQL_PORT;WinSearch;JSMITH;secret}
set -- mono "$here/stubs/WordHost/bin/Debug/net48/WordHost.exe" "$doc" "$@"
if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a "$@"; fi
