#!/usr/bin/env bash
# Starts MariaDB on this machine for the tests and the RenneRa example: installs it from Debian's
# packages when it is missing, runs it on 127.0.0.1 with its own data folder, and creates the
# database rennera from RenneRa/src/rennera.sql with the local user rennera.
set -euo pipefail
cd "$(dirname "$0")/.."

DB_DIR="${RENNERA_DB_DIR:-/tmp/rennera-db}"
DB_PORT="${RENNERA_DB_PORT:-3307}"
SOCKET="$DB_DIR/mariadb.sock"
export PATH="$PATH:/usr/sbin:/usr/bin"

if ! command -v mariadbd >/dev/null; then
    SUDO=$([ "$(id -u)" = 0 ] || echo sudo)
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mariadb-server mariadb-client >/dev/null
fi

if ! mariadb-admin --socket="$SOCKET" ping >/dev/null 2>&1; then
    if [ ! -d "$DB_DIR/data/mysql" ]; then
        mkdir -p "$DB_DIR/data"
        # Table names are not case-sensitive, as on the Windows server: the code writes both
        # UserCompany and usercompany.
        mariadb-install-db --user="$(id -un)" --datadir="$DB_DIR/data" --lower-case-table-names=1 \
            --auth-root-authentication-method=socket >"$DB_DIR/install.log" 2>&1
    fi
    setsid mariadbd --no-defaults --user="$(id -un)" --datadir="$DB_DIR/data" --socket="$SOCKET" \
        --pid-file="$DB_DIR/mariadb.pid" --port="$DB_PORT" --bind-address=127.0.0.1 --skip-name-resolve \
        --lower-case-table-names=1 --character-set-server=utf8mb4 --log-error="$DB_DIR/error.log" \
        </dev/null >/dev/null 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --socket="$SOCKET" ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb --socket="$SOCKET" < RenneRa/src/rennera.sql
mariadb --socket="$SOCKET" -e "CREATE USER IF NOT EXISTS 'rennera'@'127.0.0.1' IDENTIFIED BY 'rennera';
    GRANT ALL ON rennera.* TO 'rennera'@'127.0.0.1';"
echo "MariaDB: server=127.0.0.1;port=$DB_PORT;user=rennera;password=rennera;database=rennera;SslMode=None"
