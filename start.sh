#!/usr/bin/env bash
# Builds the site and serves it at http://127.0.0.1:$PORT/ until Ctrl+C: nginx in front of
# fastcgi-mono-server4, both on loopback. PORT (8080), FASTCGI_PORT (9000) and SITE
# (the site folder, src/CompanyPhoneList) can be set.
set -eu
root=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
SITE=$(cd "${SITE:-$root/src/CompanyPhoneList}" && pwd)
xbuild /nologo /v:quiet "$root/src/CompanyPhoneList/CompanyPhoneList.csproj" >&2
# The code's path App_Data\PhoneList.xml works under Mono with MONO_IOMAP=all and this folder.
mkdir -p "$SITE/App_Data"
run=$(mktemp -d)
cat > "$run/nginx.conf" <<EOF
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        rewrite ^/\$ /CompanyPhoneList.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $SITE\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
EOF
pids=
trap 'kill $pids 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
MONO_IOMAP=all fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$FASTCGI_PORT &
pids="$!"
nginx -e stderr -c "$run/nginx.conf" &
pids="$pids $!"
echo "Serving $SITE at http://127.0.0.1:$PORT/ (Ctrl+C stops)" >&2
wait -n
