#!/usr/bin/env bash
# Builds the service and starts it at http://127.0.0.1:$WEB_PORT/ (default 8080): MariaDB on
# 127.0.0.1:3307 with its own data folder in .run/, the schema in Database/ loaded, and
# mono-fastcgi-server4 with src/ as the application, behind nginx. Installs with apt-get what is missing.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
run=$root/.run
web_port=${WEB_PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}
db_port=3307
sock=$run/mysqld.sock

if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v mariadbd >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-fastcgi-server4 nginx mariadb-server >/dev/null
fi

dotnet build "$root/stubs/SqlServerStandIn.csproj" -nologo -v q
dotnet build "$root/src/WebService.csproj" -nologo -v q

mkdir -p "$run"
if ! mariadb-admin --socket="$sock" ping >/dev/null 2>&1; then
    [ -d "$run/mysql/mysql" ] || mariadb-install-db --user=root --datadir="$run/mysql" >/dev/null
    mariadbd --user=root --datadir="$run/mysql" --socket="$sock" --port=$db_port --bind-address=127.0.0.1 \
        --pid-file="$run/mysqld.pid" --log-error="$run/mysqld.log" --skip-log-bin \
        --sql-mode=STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_ENGINE_SUBSTITUTION,NO_BACKSLASH_ESCAPES &
    for _ in $(seq 60); do mariadb-admin --socket="$sock" ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb --socket="$sock" -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS backend CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON backend.* TO 'backend'@'127.0.0.1';
SQL
for f in "$root"/Database/*.sql; do mariadb --socket="$sock" -u root backend < "$f"; done

for p in fastcgi nginx; do
    [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null || true
done
sleep 1
mkdir -p "$run/nginx"
cat > "$run/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_max_body_size 50m;
    client_body_temp_path $run/nginx/body;
    fastcgi_temp_path $run/nginx/fastcgi;
    proxy_temp_path $run/nginx/proxy;
    uwsgi_temp_path $run/nginx/uwsgi;
    scgi_temp_path $run/nginx/scgi;
    server {
        listen 127.0.0.1:$web_port;
        root $root/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
CONF
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:$fcgi_port \
    > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -c "$run/nginx.conf"
for _ in $(seq 120); do
    curl -s -o /dev/null -m 60 -w '%{http_code}' "http://127.0.0.1:$web_port/ZenritixData.asmx" | grep -q 200 && break
    sleep 1
done
echo "Service at http://127.0.0.1:$web_port/ (MariaDB on 127.0.0.1:$db_port, database backend)"
