#!/usr/bin/env bash
# Installs what is missing (Debian's mono-complete and mariadb-server), starts the database
# stand-in with db/schema.sql loaded into a fresh database, builds everything and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v mariadbd >/dev/null; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete mariadb-server >/dev/null
fi
bash stubs/start-db.sh
MONO_IOMAP=all dotnet test BELMEREL.slnx
