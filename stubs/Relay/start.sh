#!/usr/bin/env bash
# Starts the relay stand-in on 127.0.0.1:8800 when nothing listens there yet. Its files (the phone
# system's disk) are kept in run/relay/files, seeded from stubs/Relay/seed; its phone system is
# loaded from stubs/Relay/phonesystem.json. The relay's TestSqlConnection reaches the SQL stand-in.
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
port=8800
if (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then exit 0; fi
files="$root/run/relay/files"
mkdir -p "$files/var/lib/3cxpbx/Instance1/Data/Ivr/Prompts/Callflows/agentgreeting" "$files/var/lib/3cxpbx/Instance1/Data/Ivr/Voice-Apps" "$files/usr/lib/3cxpbx" "$files/opt/lanvolix/relay/Upload"
cp -rn "$root/stubs/Relay/seed/." "$files/"
dotnet build -v q -nologo "$root/stubs/Relay/Relay.csproj" > "$root/run/relay-build.log"
nohup dotnet "$root/stubs/Relay/bin/Debug/net10.0/RelayStandIn.dll" --port $port --files "$files" \
  --phonesystem "$root/stubs/Relay/phonesystem.json" > "$root/run/relay.log" 2>&1 &
echo $! > "$root/run/relay.pid"
for i in $(seq 1 150); do
  if (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then exit 0; fi
  sleep 0.2
done
echo "Relay stand-in did not start; see run/relay.log" >&2
exit 1
