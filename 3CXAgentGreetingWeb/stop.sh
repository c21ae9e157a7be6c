#!/usr/bin/env bash
# Stops the web site started by start.sh (nginx and fastcgi-mono-server4); the stand-ins keep running.
root="$(cd "$(dirname "$0")/.." && pwd)"
run="$root/run/web"
[ -f "$run/nginx.pid" ] && nginx -p "$run" -c "$run/nginx.conf" -s stop
[ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null
rm -f "$run/fastcgi.pid"
exit 0
