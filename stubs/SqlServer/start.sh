#!/usr/bin/env bash
# Starts the SQL Server stand-in on 127.0.0.1:14330 when nothing listens there yet, keeping its
# catalogs in run/sql; both catalogs are created from their T-SQL scripts when they are new.
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
port=14330
if (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then exit 0; fi
mkdir -p "$root/run/sql"
dotnet build -v q -nologo "$root/stubs/SqlServer/SqlServer.csproj" > "$root/run/sql-build.log"
nohup dotnet "$root/stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll" --port $port --data "$root/run/sql" \
  --catalog "3CX Agent Greeting=$root/3CXAgentGreeting.Shared/Database/AgentGreeting.sql" \
  --catalog "3CX Recording Beep=$root/BargeIn.Data/Database/RecordingBeep.sql" \
  > "$root/run/sql.log" 2>&1 &
echo $! > "$root/run/sql.pid"
for i in $(seq 1 100); do
  if (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then exit 0; fi
  sleep 0.2
done
echo "SQL Server stand-in did not start; see run/sql.log" >&2
exit 1
