#!/bin/sh
# Builds everything: the .NET parts (for .NET Framework 4.8, through the dotnet SDK) and the stand-ins in stubs/.
set -e
cd "$(dirname "$0")"
make -s -C stubs/native
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q -clp:ErrorsOnly
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly
