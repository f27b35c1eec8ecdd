#!/usr/bin/env bash
# Stand-in for the Oracle server: starts Debian's MariaDB in its Oracle mode on 127.0.0.1:3307
# (its own data folder), then makes the databases fresh: belmerel (the connection strings' database),
# lws and wwx (schema-qualified tables), the stored functions of oracle-functions.sql and
# db/schema.sql. Any further .sql files given as arguments are loaded after the schema.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
D=${BELMEREL_DB_DIR:-/tmp/belmerel-mariadb}
SOCK=$D.sock
sql() { mariadb --no-defaults --default-character-set=utf8mb4 -S "$SOCK" -u root "$@"; }

if ! command -v mariadbd >/dev/null; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server >/dev/null
fi
if ! mariadb-admin --no-defaults -S "$SOCK" -u root ping >/dev/null 2>&1; then
  if [ ! -d "$D/mysql" ]; then
    mkdir -p "$D"
    mariadb-install-db --no-defaults --datadir="$D" --user=root --auth-root-authentication-method=normal >/dev/null
  fi
  nohup mariadbd --no-defaults --datadir="$D" --user=root --port=3307 --bind-address=127.0.0.1 --socket="$SOCK" \
    --lower-case-table-names=1 --sql-mode=ORACLE --character-set-server=utf8mb4 --collation-server=utf8mb4_bin \
    >"$D.log" 2>&1 &
  for i in $(seq 1 60); do
    mariadb-admin --no-defaults -S "$SOCK" -u root ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
sql -e "delete from mysql.global_priv where user=''; flush privileges;
  drop database if exists belmerel; drop database if exists lws; drop database if exists wwx;
  create database belmerel collate utf8mb4_bin; create database lws collate utf8mb4_bin; create database wwx collate utf8mb4_bin;
  create user if not exists belmerel@'127.0.0.1' identified by 'belmerel';
  grant all on belmerel.* to belmerel@'127.0.0.1'; grant all on lws.* to belmerel@'127.0.0.1';
  grant all on wwx.* to belmerel@'127.0.0.1'; flush privileges;"
sql belmerel --delimiter=/ < "$here/oracle-functions.sql"
sql belmerel < "$here/../db/schema.sql"
for f in "$@"; do sql belmerel < "$f"; done
echo "database stand-in ready on 127.0.0.1:3307"
