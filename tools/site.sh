#!/usr/bin/env bash
# Serves an ASP.NET page part (022, 033, 071, 074) as a deployment holds it: lays out a site folder (the part's pages,
# Global.asax and web.config at its root, the project's built DLLs in bin/, the grid's client files under
# fp_client/ralrano/<assembly version>/), runs it in fastcgi-mono-server4 behind nginx on 127.0.0.1:<port> (config,
# pids, logs, socket and temp files in the site folder), and stops them.
#   tools/site.sh start <part folder> <port> [site folder]     (site folder defaults to bin/sites/<part folder>)
#   tools/site.sh stop <part folder> [site folder]
set -e
action=$1
part=${2%/}
[ "$action" = start ] && { port=$3; site=$4; } || site=$3
[ -n "$site" ] && site=$(realpath -m "$site")
cd "$(dirname "$0")/.."
site=$(realpath -m "${site:-bin/sites/$part}")
if [ -z "$part" ] || [ ! -d "$part/src" ] || { [ "$action" = start ] && [ -z "$port" ]; } || [[ "$action" != st* ]]; then
    echo "usage: $0 start <part folder> <port> [site folder] | stop <part folder> [site folder]" >&2
    exit 2
fi

stop() {
    for name in nginx fastcgi; do
        if [ -s "$site/$name.pid" ]; then
            kill "$(cat "$site/$name.pid")" 2>/dev/null || true
            rm -f "$site/$name.pid"
        fi
    done
}

stop
[ "$action" = stop ] && exit 0

project=$(basename "$(ls "$part"/*.csproj)" .csproj)
if [ ! -f "bin/$project/$project.dll" ]; then
    echo "$part is not built: MONO_IOMAP=all dotnet build $part/$project.csproj" >&2
    exit 1
fi
rm -rf "$site"
mkdir -p "$site/bin" "$site/logs" "$site/temp"
cp "$part"/src/*.aspx "$part"/src/Global.asax "$part"/src/web.config "$site/"
cp "bin/$project"/*.dll "$site/bin/"
version=$(ikdasm "bin/$project/FarPoint.Web.Spread.dll" 2>/dev/null | awk '/^\.assembly FarPoint\.Web\.Spread/ { f = 1 } f && /\.ver/ { gsub(":", ".", $2); print $2; exit }')
client="$site/fp_client/ralrano/$version"
mkdir -p "$client"
cp -r 009_FarPointWebSpread/src/htc 009_FarPointWebSpread/src/img "$client/"
cp "$client/htc/ralrano.js" "$client/htc/ralranomac.js"

cat > "$site/nginx.conf" <<EOF
$([ "$(id -u)" = 0 ] && echo "user root root;")
worker_processes 1;
pid $site/nginx.pid;
error_log $site/logs/nginx-error.log;
events { worker_connections 64; }
http {
    include /etc/nginx/mime.types;
    access_log $site/logs/nginx-access.log;
    client_body_temp_path $site/temp/body;
    fastcgi_temp_path $site/temp/fastcgi;
    proxy_temp_path $site/temp/proxy;
    scgi_temp_path $site/temp/scgi;
    uwsgi_temp_path $site/temp/uwsgi;
    server {
        listen 127.0.0.1:$port;
        root $site;
        location /fp_client/ { }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$site/fastcgi.socket;
        }
    }
}
EOF

MONO_IOMAP=all nohup fastcgi-mono-server4 --applications=/:"$site" --socket=unix --filename="$site/fastcgi.socket" \
    --logfile="$site/logs/fastcgi.log" --loglevels=Standard > "$site/logs/fastcgi.out" 2>&1 &
echo $! > "$site/fastcgi.pid"
nginx -e "$site/logs/nginx-error.log" -p "$site" -c "$site/nginx.conf"
for i in $(seq 100); do [ -S "$site/fastcgi.socket" ] && break; sleep 0.1; done
echo "$part serves on http://127.0.0.1:$port/ (stop: $0 stop $part${4:+ $4}):"
for page in "$site"/*.aspx; do echo "  http://127.0.0.1:$port/$(basename "$page")"; done
