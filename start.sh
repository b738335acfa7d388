#!/usr/bin/env bash
# Starts the portal on 127.0.0.1: builds it, then runs the SQL Server stand-in, fastcgi-mono-server4
# and nginx, prints the address, and stops all three on Ctrl-C (or SIGTERM).
# PORT (default 8080) is nginx's port; SKIP_BUILD=1 leaves out the build.
set -euo pipefail
cd "$(dirname "$0")"
PATH=$PATH:/usr/sbin
PORT=${PORT:-8080}
SITE=$PWD/SyviRel.IfNuke.Web/Site
DB_PORT=$(sed -n 's/.*Data Source=127\.0\.0\.1,\([0-9]*\).*/\1/p' "$SITE/web.config")
RUN=$(mktemp -d)

[ -n "${SKIP_BUILD:-}" ] || dotnet build SyviRel.slnx -nologo -v q

stop() {
    trap - EXIT INT TERM
    kill $(jobs -p) 2>/dev/null || true
    wait 2>/dev/null || true
    rm -rf "$RUN"
    exit 0
}
trap stop EXIT INT TERM

dotnet stubs/SqlServerStandIn/bin/SqlServerStandIn.dll "$DB_PORT" SyviRel.IfNuke.Data/Schema.sql &
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$((PORT + 1)) &

cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    client_body_temp_path $RUN;
    fastcgi_temp_path $RUN;
    proxy_temp_path $RUN;
    scgi_temp_path $RUN;
    uwsgi_temp_path $RUN;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$((PORT + 1));
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -e stderr -p "$RUN" -c "$RUN/nginx.conf" &

echo "IfNuke portal: http://127.0.0.1:$PORT/"
wait
