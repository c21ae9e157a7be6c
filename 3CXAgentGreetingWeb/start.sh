#!/usr/bin/env bash
# Starts the web site on 127.0.0.1:7800: the SQL and relay stand-ins, then fastcgi-mono-server4 with
# the site folder and nginx in front of it. Stop it with 3CXAgentGreetingWeb/stop.sh.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
if (exec 3<>/dev/tcp/127.0.0.1/7800) 2>/dev/null; then exit 0; fi
bash "$root/stubs/SqlServer/start.sh"
bash "$root/stubs/Relay/start.sh"
run="$root/run/web"
site="$root/3CXAgentGreetingWeb/site"
mkdir -p "$run"
dotnet build -v q -nologo "$root/3CXAgentGreetingWeb/3CXAgentGreetingWeb.csproj" > "$run/build.log"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:7801 \
  /logfile="$run/fastcgi.log" > "$run/fastcgi.out" 2>&1 &
echo $! > "$run/fastcgi.pid"
for i in $(seq 1 100); do (exec 3<>/dev/tcp/127.0.0.1/7801) 2>/dev/null && break; sleep 0.2; done
sed -e "s#@RUN@#$run#g" -e "s#@SITE@#$site#g" "$root/3CXAgentGreetingWeb/hosting/nginx.conf" > "$run/nginx.conf"
nginx -p "$run" -c "$run/nginx.conf"
for i in $(seq 1 50); do
  if (exec 3<>/dev/tcp/127.0.0.1/7800) 2>/dev/null; then echo "Web site on http://127.0.0.1:7800/Login.aspx"; exit 0; fi
  sleep 0.2
done
echo "The web site did not start; see $run" >&2
exit 1
