#!/usr/bin/env bash
# Runs the example: the database stand-in with the example rows, the example built, one request.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/start-db.sh example/data.sql >/dev/null
dotnet build example/Example.csproj -nologo -v q >/dev/null
MONO_IOMAP=all mono example/web/bin/Example.exe
