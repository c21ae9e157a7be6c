#!/usr/bin/env bash
# Starts the agent greeting service under mono-service, with the SQL and relay stand-ins.
# Stop it with: kill $(cat run/agentgreeting.lock)
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
bash "$root/stubs/SqlServer/start.sh"
bash "$root/stubs/Relay/start.sh"
dotnet build -v q -nologo "$root/3CXAgentGreeting.Service/3CXAgentGreeting.Service.csproj" > "$root/run/agentgreeting-build.log"
cd "$root/3CXAgentGreeting.Service/bin/Debug/net48"
MONO_IOMAP=all mono-service -l:"$root/run/agentgreeting.lock" 3CXAgentGreeting.Service.exe
echo "Started; log: 3CXAgentGreeting.Service/bin/Debug/net48/logs/"
