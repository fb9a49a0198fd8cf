#!/usr/bin/env bash
# Installs MariaDB when it is missing, starts it on 127.0.0.1 when it is not running, and loads
# the schema (src/schema.sql) and the test data into the database brimedex, user brimedex.
set -euo pipefail
cd "$(dirname "$0")/.."
DATADIR="${BRIMEDEX_DB_DIR:-/tmp/brimedex-mariadb}"
SOCKET="$DATADIR/mysqld.sock"
PORT="${BRIMEDEX_DB_PORT:-3306}"

if ! command -v mariadbd >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi

if ! mariadb-admin --socket="$SOCKET" -uroot ping >/dev/null 2>&1; then
  if [ ! -d "$DATADIR/mysql" ]; then
    mkdir -p "$DATADIR"
    chown mysql:mysql "$DATADIR"
    mariadb-install-db --user=mysql --datadir="$DATADIR" >/dev/null
  fi
  (mariadbd --user=mysql --datadir="$DATADIR" --socket="$SOCKET" --port="$PORT" \
    --bind-address=127.0.0.1 --pid-file="$DATADIR/mysqld.pid" >"$DATADIR/mysqld.log" 2>&1 &)
  for _ in $(seq 1 60); do
    mariadb-admin --socket="$SOCKET" -uroot ping >/dev/null 2>&1 && break
    sleep 1
  done
  mariadb-admin --socket="$SOCKET" -uroot ping >/dev/null || { cat "$DATADIR/mysqld.log"; exit 1; }
fi

mariadb --socket="$SOCKET" -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS brimedex CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'brimedex'@'127.0.0.1' IDENTIFIED BY 'brimedex';
CREATE USER IF NOT EXISTS 'brimedex'@'localhost' IDENTIFIED BY 'brimedex';
GRANT ALL ON brimedex.* TO 'brimedex'@'127.0.0.1';
GRANT ALL ON brimedex.* TO 'brimedex'@'localhost';
SQL
mariadb --socket="$SOCKET" -uroot brimedex < src/schema.sql
mariadb --socket="$SOCKET" -uroot brimedex < tests/BrimeDex.APIShared.Tests/testdata.sql
