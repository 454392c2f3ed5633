#!/usr/bin/env bash
# Starts the viewer database: Debian's MariaDB as its own server on 127.0.0.1:3307, its data
# folder outside the checkout, then loads db/schema.sql and db/sample.sql into a new `viewer`.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
data=${VIEWER_DB_DATA:-/tmp/valdarix-viewer-db}
sock="$data/mariadbd.sock"
user=$(id -un)
client() { mariadb --no-defaults -uroot --socket="$sock" "$@"; }

if ! client -e 'SELECT 1' >/dev/null 2>&1; then
    if [ ! -d "$data/mysql" ]; then
        mkdir -p "$data"
        mariadb-install-db --no-defaults --user="$user" --datadir="$data" \
            --auth-root-authentication-method=normal --lower-case-table-names=1 >"$data/install.log" 2>&1
    fi
    setsid mariadbd --no-defaults --user="$user" --datadir="$data" --socket="$sock" \
        --bind-address=127.0.0.1 --port=3307 --lower-case-table-names=1 \
        --pid-file="$data/mariadbd.pid" >"$data/server.log" 2>&1 < /dev/null &
    for i in $(seq 60); do
        client -e 'SELECT 1' >/dev/null 2>&1 && break
        sleep 1
    done
fi

client <<'SQL'
DROP DATABASE IF EXISTS viewer;
CREATE DATABASE viewer;
DROP USER IF EXISTS 'viewer'@'%', 'viewer'@'localhost';
CREATE USER 'viewer'@'%' IDENTIFIED BY 'viewer';
CREATE USER 'viewer'@'localhost' IDENTIFIED BY 'viewer';
GRANT ALL ON viewer.* TO 'viewer'@'%';
GRANT ALL ON viewer.* TO 'viewer'@'localhost';
SQL
client viewer < "$here/schema.sql"
client viewer < "$here/sample.sql"
echo "viewer database ready on 127.0.0.1:3307"
